using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>A sales item (product); variants point to their master item.</summary>
    public class SalesItem
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
        public string identifier { get; set; }
        public string sales_description { get; set; }
        public string default_group_name { get; set; }
        public bool has_children { get; set; }
        public Guid? master_sales_item_uid { get; set; }
    }

    /// <summary>A customer's comment on a sales item, with the reply.</summary>
    public class SalesItemComment
    {
        [Key]
        public Guid uid { get; set; }
        public SalesItem SalesItem { get; set; }
        public DateTime date { get; set; }
        public string comment { get; set; }
        public int? rate { get; set; }
        public short state { get; set; }
        public string reply_comment { get; set; }
    }

    /// <summary>An image or document attached to a sales item.</summary>
    public class SalesItemImage
    {
        [Key]
        public Guid uid { get; set; }
        public byte[] image { get; set; }
        public string image_type { get; set; }
        public string Imagesrc { get; set; }
        public string TYPE { get; set; }
        public int? order { get; set; }
    }

    /// <summary>A sales price group (price list).</summary>
    public class SalesPriceGroup
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
    }

    /// <summary>A sales discount.</summary>
    public class SalesDiscount
    {
    }
}
