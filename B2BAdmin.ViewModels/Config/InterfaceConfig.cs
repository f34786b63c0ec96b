/*
 * Declares the option sets and the form model for a tenant's ERP interface settings. The main
 * choices are nullable enums marked [Required], so a new form starts with nothing picked and fails
 * validation until the user chooses. The optional strings and flags refine product, category,
 * stock, client and order synchronisation.
 */
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels.Config
{
    /// <summary>The ERP a tenant synchronises with.</summary>
    public enum ErpTypeEnum
    {
        /// <summary>
        /// Members carry no explicit values, so they are numbered 0, 1, 2 in declaration order.
        /// Inserting or reordering members changes which option a stored number maps to, and the
        /// same holds for every enum in this file.
        /// </summary>
        Calculus,
        Logik,
        Pantheon,
    }

    /// <summary>Which products are synchronised.</summary>
    public enum ProductSyncTypeEnum
    {
        AllProducts,
        ProductGroup,
        PriceListProducts,
        ProductsWithAttribute,
    }

    /// <summary>Where the category tree comes from.</summary>
    public enum SyncGroupTypeEnum
    {
        AllFromERP,
        MultipleAttributes,
        SingleAttribute,
    }

    /// <summary>Which clients are synchronised.</summary>
    public enum ClientSyncTypeEnum
    {
        AllClients,
        ClientGroup,
    }

    /// <summary>The ERP interface configuration of a tenant, edited as a form and stored as JSON.</summary>
    public class InterfaceConfig
    {
        /// <summary>
        /// Required fails only on null, which is why the enum is nullable. A plain enum would
        /// default to its first member and always pass.
        /// </summary>
        [Required]
        public ErpTypeEnum? ErpType { get; set; }
        [Required]
        public string ErpUri { get; set; }
        [Required]
        public string ErpUsername { get; set; }
        [Required]
        public string ErpPassword { get; set; }
        [Required]
        public ProductSyncTypeEnum? ProductSyncType { get; set; }
        public string SalesItemClassificationAttrName { get; set; }
        public string SalesItemClassificationAttrValue { get; set; }
        public List<string> CustomPriceList { get; set; }
        public string SalesItemActiveAttribute { get; set; }
        public string MasterSalesItemAttributeName { get; set; }
        [Required]
        public SyncGroupTypeEnum? SyncGroupType { get; set; }
        /// <summary>
        /// Required applies here whatever SyncGroupType is chosen. By default it rejects null,
        /// empty and whitespace-only strings, so Level1AttributeName and GroupTreeAttributeName
        /// must always hold text.
        /// </summary>
        [Required]
        public string Level1AttributeName { get; set; }
        public string Level2AttributeName { get; set; }
        public string Level3AttributeName { get; set; }
        [Required]
        public string GroupTreeAttributeName { get; set; }
        public string B2C_PriceListId { get; set; }
        public string B2B_PriceListId { get; set; }
        public bool ShowPricesWithVAT { get; set; }
        /// <summary>
        /// Required only checks the list reference, so an empty list still passes validation and
        /// only a null list is rejected.
        /// </summary>
        [Required]
        public List<string> SelectedWarehouseIds { get; set; }
        public bool StockByWarehouse { get; set; }
        public bool SyncAttributes { get; set; }
        public bool ShowOnlyItemsOnStock { get; set; }
        public bool BuyProductNotOnStock { get; set; }
        public bool ShowOnlyItemsWithImage { get; set; }
        public ClientSyncTypeEnum? ClientSyncType { get; set; }
        public string ClientSyncGroupId { get; set; }
        public string OrderDocumentTypeId { get; set; }
        public string OrderEmail { get; set; }
        public string OrderWarehouseId { get; set; }
        public bool SyncInvoices { get; set; }
        public string DeliveryOptions { get; set; }
        public string PaymentOptions { get; set; }
    }
}
