using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A sales item (product) row.</summary>
    public class SalesItemModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public decimal OnHand { get; set; }
        public bool HaveImages { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>The text the sales item list searches in.</summary>
        public string Subname { get; set; }
        public Guid MasterUid { get; set; }
        public string MasterName { get; set; }
        public string GroupName { get; set; }
        public string G1Name { get; set; }
        public string G2Name { get; set; }
        public string G3Name { get; set; }
        public string AuthorName { get; set; }
        public Guid MeasureUnitUid { get; set; }
        public string MeasureUnitName { get; set; }
        public List<SalesItemAttributeValueModel> Attributes { get; set; }
    }

    /// <summary>The basic data of a sales item, edited in the sales item form.</summary>
    public class SalesItemBasicInfoModel
    {
        public Guid? Uid { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public string Identifier { get; set; }
        [Required]
        public string Description { get; set; }
        [Required]
        public string[] selectedAuthors { get; set; }
        [Required]
        public Guid? MeasureUnitId { get; set; }
        [Required]
        public bool IsActive { get; set; }
        public List<byte[]> ProductImages { get; set; } = new List<byte[]>();
    }

    /// <summary>A sales item as created or edited, with its groups and images.</summary>
    public class SalesItemEditModel
    {
        public Guid? Uid { get; set; }
        [Required]
        public string Name { get; set; }
        public string Identifier { get; set; }
        public string Description { get; set; }
        [Required]
        public bool IsActive { get; set; }
        public Guid MeasureUnitId { get; set; }
        public Guid MasterSalesItemUid { get; set; }
        /// <summary>Ids of the groups ticked in the group tree.</summary>
        public string[] CheckedNodes { get; set; }
        public List<ImageUploadModel> Images { get; set; }
    }

    /// <summary>A value of an attribute on a sales item.</summary>
    public class SalesItemAttributeValueModel
    {
        [Key]
        public Guid Uid { get; set; }
        public Guid AttributeUid { get; set; }
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }
    }

    /// <summary>The definition of a sales item attribute.</summary>
    public class AttributeDefinitionModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public int AttributeDefinitionType { get; set; }
        public bool Active { get; set; }
        public int Order { get; set; }
        public bool Filter { get; set; }
        public bool FilterMultiSelect { get; set; }
        public int FilterOrder { get; set; }
        public bool Specification { get; set; }
        public int SpecificationOrder { get; set; }
    }

    /// <summary>A sales item group row (category).</summary>
    public class SalesItemGroupGridModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string SalesGroupName { get; set; }
        /// <summary>The grid's second sort key.</summary>
        public string Name { get; set; }
        public string SalesGroupDescription { get; set; }
        public Guid SalesItemUid { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public int Order { get; set; }
        public bool Active { get; set; }
        public byte[] Image { get; set; }
        public string ImageType { get; set; }
    }

    /// <summary>A node of the sales item group tree; ids are strings, as the tree view binds them.</summary>
    public class SalesItemGroupModel
    {
        public string UidString { get; set; }
        public string ParentUidString { get; set; }
        public string Name { get; set; }
        public bool IsParent { get; set; }
    }

    /// <summary>A price of a sales item in a price group.</summary>
    public class SalesItemPriceModel
    {
        public Guid? Uid { get; set; }
        public Guid SalesItemUid { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public Guid? SalesPriceGroupUid { get; set; }
        public string SalesPriceGroupName { get; set; }
        /// <summary>1 full price, 2 selling price, 3 (not shown), 4 promotional price.</summary>
        public short? ItemPriceTypeId { get; set; }
        public decimal? Price { get; set; }
        public Guid? CurrencyUid { get; set; }
        public string CurrencyName { get; set; }
        public string CurrencyFormat { get; set; }
        public int? CurrencyDecimals { get; set; }
    }

    /// <summary>A sales price group (price list).</summary>
    public class SalesPriceGroupModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string ExternalUid { get; set; }
        public decimal Type { get; set; }
        public string CurrencyUidString { get; set; }
        public string CurrencyName { get; set; }
        public bool isActive { get; set; }
        public bool isDefault { get; set; }
    }

    /// <summary>A sales list (a named list of sales items).</summary>
    public class SalesListModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string TypeName { get; set; }
        public string TypeUidString { get; set; }
        public int SalesItemCount { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>An item of a sales list.</summary>
    public class SalesListItemModel
    {
    }

    /// <summary>An author of sales items (books).</summary>
    public class AutorModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public byte[] AutorImage { get; set; }
        public string ImageType { get; set; }
        public bool isActive { get; set; }
    }

    /// <summary>An author to pick on a sales item.</summary>
    public class BsAuthorModel
    {
        public string UidString { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A warehouse.</summary>
    public class WarehouseModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string ExternalWarehouseID { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>The stock of a sales item in a warehouse.</summary>
    public class WarehouseSalesItemModel
    {
        [Key]
        public Guid Uid { get; set; }
        public Guid WarehouseUid { get; set; }
        public decimal Quantity { get; set; }
    }
}
