using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    // Tables of the Calculus ERP, shown read-only in the ERP pages. Calculus ids are ints.
    // A table without an id column is keyed by the columns that identify one of its rows.

    /// <summary>A price of an item or service in a price list.</summary>
    public class Calculus_CenovnikArtUslModel
    {
        [Key]
        public string PriceListIdentifier { get; set; }
        [Key]
        public string ItemIdentifier { get; set; }
        public string ItemName { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>A promotional discount on a sales item.</summary>
    public class Calculus_DajAkcijskiPopustModel
    {
        [Key]
        public string SalesItemIdentifier { get; set; }
        public decimal Discount { get; set; }
        [Key]
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        [Key]
        public string ClientName { get; set; }
        public string ActionType { get; set; }
    }

    /// <summary>Payment terms of a client.</summary>
    public class Calculus_DajUslovePlacanjaModel
    {
        [Key]
        public string ClientIdentifier { get; set; }
        public decimal Discount { get; set; }
        [Key]
        public string GroupName { get; set; }
        public DateTime DueDate { get; set; }
        public string SalesPriceGroupName { get; set; }
    }

    /// <summary>A group of items and services.</summary>
    public class Calculus_GrupaArtUslModel
    {
        [Key]
        public int ID { get; set; }
        public string Name { get; set; }
        public string ParentName { get; set; }
        public int? ParentId { get; set; }
        public int Level { get; set; }
    }

    /// <summary>A client in a client group.</summary>
    public class Calculus_GrupeKomitentaModel
    {
        [Key]
        public string ClientIdentifier { get; set; }
        public string ClientName { get; set; }
        [Key]
        public string GroupIdentifier { get; set; }
        public string GroupName { get; set; }
        public string GroupType { get; set; }
        public string Vrsta { get; set; }
    }

    /// <summary>An item (article) with its data.</summary>
    public class Calculus_PodaciArtiklaModel
    {
        [Key]
        public int ID { get; set; }
        public string Identifer { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public string MeasureUnit { get; set; }
        public string Package { get; set; }
        public string PackageMeasureUnit { get; set; }
        public decimal VAT { get; set; }
        public string Author { get; set; }
        public decimal NetWeight { get; set; }
        public decimal GrossWeight { get; set; }
        public decimal TransportWeight { get; set; }
        public string WeightMeasure { get; set; }
        public string Importer { get; set; }
        public string CountryOfOrigin { get; set; }
        public string CountryOfImport { get; set; }
        public string CatalogNumber { get; set; }
        public string Location { get; set; }
        public string WarrantyPeriod { get; set; }
        public int GroupID { get; set; }
        public string GroupIdentifer { get; set; }
        public string GroupName { get; set; }
        public string Varioation { get; set; }
        public string LifeTime { get; set; }
        public string OnAction { get; set; }
        public string ActionPriceList { get; set; }
        public string Description { get; set; }
        public decimal Volume { get; set; }
        public string VolumeUM { get; set; }
        public decimal Weight { get; set; }
        public string WeightUM { get; set; }
    }

    /// <summary>A client (komitent).</summary>
    public class Calculus_PodaciKomitentaModel
    {
        [Key]
        public int ClientID { get; set; }
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public decimal Discount { get; set; }
    }

    /// <summary>Other data of a client: items linked to a parent client.</summary>
    public class Calculus_PodaciKomitentaOstaloModel
    {
        [Key]
        public int ItemId { get; set; }
        public string ItemIdentifier { get; set; }
        public int ParentClientId { get; set; }
    }

    /// <summary>An organisational unit (warehouse), picked in the interface configuration.</summary>
    public class Calculus_PodaciOrgJedModel
    {
        [Key]
        public string ExternaId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The stock of an item in a warehouse.</summary>
    public class Calculus_StanjeArtiklaModel
    {
        [Key]
        public string WarehouseIdentifier { get; set; }
        [Key]
        public string ItemIdentifier { get; set; }
        public string ItemName { get; set; }
        public string UnitMeasure { get; set; }
        public decimal Qty { get; set; }
        public decimal Reserve { get; set; }
        public decimal Loan { get; set; }
    }

    /// <summary>A price list type, picked in the interface configuration.</summary>
    public class Calculus_TipoviCenovnikaModel
    {
        [Key]
        public string Identifier { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A value of an attribute of an item.</summary>
    public class Calculus_VrednostiSvojstavaArtiklaModel
    {
        [Key]
        public int ID { get; set; }
        public string ItemIdentifier { get; set; }
        public string ItemName { get; set; }
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }
        public string UM { get; set; }
    }

    /// <summary>An item attribute, picked in the interface configuration.</summary>
    public class Calculus_VrednostiSvojstavaModel
    {
        [Key]
        public string Name { get; set; }
    }

    /// <summary>A document type, picked in the interface configuration.</summary>
    public class Calculus_VrstaDokumentaModel
    {
        [Key]
        public string Prefix { get; set; }
        public string Name { get; set; }
    }

    /// <summary>An open debt of a client.</summary>
    public class Calculus_ZaduzenjeKomitenataModel
    {
        [Key]
        public int CientID { get; set; }
        public string ClientName { get; set; }
        [Key]
        public string DocumentNumber { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Debt { get; set; }
        public decimal ToPay { get; set; }
        public int Type { get; set; }
    }
}
