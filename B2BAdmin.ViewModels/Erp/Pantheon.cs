/*
 * Plain classes that give the shape of rows in the Pantheon ERP tables, one class per table, with
 * no behaviour. DataAnnotations [Key] marks the column or columns that must be unique for each
 * row. Rows never hold object references to each other, only string codes such as ClientId,
 * ProductId or WarehouseId, so any join means matching those codes. Some amount columns are
 * strings (Credit, Balance, Value, ExcangeRate) while others are decimal, so code that mixes them
 * must parse the text first.
 */
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    // Tables of the Pantheon ERP, shown read-only in the ERP pages. Pantheon keys are codes.
    // A table without an id column is keyed by the columns that identify one of its rows.

    /// <summary>An attribute value of a product.</summary>
    public class Pantheon_AtributtesModel
    {
        [Key]
        public string ProductId { get; set; }
        /// <summary>
        /// Together with ProductId this forms the key, so a product holds at most one
        /// AttributeValue per AttributeName. A second value for the same product and name is a
        /// duplicate key.
        /// </summary>
        [Key]
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }
    }

    /// <summary>A cash discount (cassa sconto) of a client.</summary>
    public class Pantheon_CassascontoModel
    {
        [Key]
        public string Client { get; set; }
        /// <summary>
        /// The key is the client plus the day count, so one client can have several cash discounts.
        /// For example, rows (C1, 8, 3) and (C1, 30, 1) can both exist, but two rows for C1 at 8
        /// days clash.
        /// </summary>
        [Key]
        public int Days { get; set; }
        public decimal Percent { get; set; }
    }

    /// <summary>A product category.</summary>
    public class Pantheon_CategoryDefinitionModel
    {
        [Key]
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ParentCategory { get; set; }
        public string Tip { get; set; }
    }

    /// <summary>A client.</summary>
    public class Pantheon_ClientDataModel
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public int Status { get; set; }
        public string ValutaKupca { get; set; }
        public int BrojDana { get; set; }
        public decimal Discount { get; set; }
        public string OIB { get; set; }
        public string Platitelj { get; set; }
        public string PostotakPoreza { get; set; }
        public string SalesPersonId { get; set; }
    }

    /// <summary>A movement on a client's account.</summary>
    public class Pantheon_ClientMovementsModel
    {
        [Key]
        public string Id { get; set; }
        public string DocumentId { get; set; }
        public string ClientId { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime DocumentDueDate { get; set; }
        public string DocumentNumber { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Credit, Debit and Balance are text, not decimal. Ordering them sorts as strings ("100"
        /// comes before "9"), and summing or comparing them needs each value parsed first.
        /// </summary>
        public string Credit { get; set; }
        public string Debit { get; set; }
        public string Balance { get; set; }
    }

    /// <summary>A client's price of a product.</summary>
    public class Pantheon_ClientPricegroupModel
    {
        [Key]
        public string ClientId { get; set; }
        [Key]
        public string ProductId { get; set; }
        /// <summary>
        /// Because the currency is part of the key, one client and product can carry a separate
        /// Price and separate Rabat1 to Rabat3 for each currency.
        /// </summary>
        [Key]
        public string CurrencyId { get; set; }
        public decimal Price { get; set; }
        public decimal Rabat1 { get; set; }
        public decimal Rabat2 { get; set; }
        public decimal Rabat3 { get; set; }
    }

    /// <summary>A client's rebate on a category.</summary>
    public class Pantheon_ClientRabateModel
    {
        [Key]
        public string ClientId { get; set; }
        [Key]
        public string CategoryId { get; set; }
        public string Type { get; set; }
        public string Anrebate { get; set; }
        public string Anrebate2 { get; set; }
        public string Anrebate3 { get; set; }
    }

    /// <summary>The head of a document.</summary>
    public class Pantheon_DocumentHeaderModel
    {
        [Key]
        public string Id { get; set; }
        public string ClientId { get; set; }
        public string Type { get; set; }
        public int Status { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime DocumentDueDate { get; set; }
        public string Number { get; set; }
        public string SalesPersonId { get; set; }
        public string WarehouseId { get; set; }
    }

    /// <summary>An item of a document.</summary>
    public class Pantheon_DocumentItemModel
    {
        [Key]
        public string Id { get; set; }
        public string DocumentId { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public DateTime DocumentDate { get; set; }
        public decimal Qty { get; set; }
        public decimal PurchaseUnitPrice { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalPrice { get; set; }
        public decimal Tax { get; set; }
    }

    /// <summary>An exchange rate of a currency on a date.</summary>
    public class Pantheon_ExchangeRateModel
    {
        [Key]
        public string CurrencyId { get; set; }
        /// <summary>
        /// Together with CurrencyId this gives one rate per currency per Date. The DateTime is
        /// compared with its time part, so 00:00 and 12:00 on the same day are separate keys.
        /// </summary>
        [Key]
        public DateTime Date { get; set; }
        /// <summary>
        /// The rate is held as text, so any conversion arithmetic has to parse it first.
        /// </summary>
        public string ExcangeRate { get; set; }
    }

    /// <summary>The head of a Pantheon document.</summary>
    public class Pantheon_PantheonDokumentiHeadModel
    {
        [Key]
        public string Id { get; set; }
        public string Doc { get; set; }
        public string ClientId { get; set; }
        public string Type { get; set; }
        public string ClientGoodReceiver { get; set; }
        public decimal Discount { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime DocumentDueDate { get; set; }
        public decimal VAT { get; set; }
        public string DocumentName { get; set; }
        public string SalesPerson { get; set; }
        /// <summary>
        /// Value is text while ValueVat and VAT are decimal, so these totals cannot be added or
        /// compared until Value is parsed.
        /// </summary>
        public string Value { get; set; }
        public decimal ValueVat { get; set; }
        public string WarehouseId { get; set; }
    }

    /// <summary>An item of a Pantheon document.</summary>
    public class Pantheon_PantheonDokumentiItemModel
    {
        [Key]
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public decimal Anqty { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// The discounts, Value, DiscountValue and VATBase are strings, whereas Anqty, UnitPrice
        /// and VAT are decimal. Computing a line total from them needs the strings parsed.
        /// </summary>
        public string Discount1 { get; set; }
        public string Discount2 { get; set; }
        public string Discount3 { get; set; }
        public string Value { get; set; }
        public string DiscountValue { get; set; }
        public string VATBase { get; set; }
        public decimal VAT { get; set; }
    }

    /// <summary>A product.</summary>
    public class Pantheon_ProductdataModel
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public string Ean { get; set; }
        public string Barcode { get; set; }
        public string MeasureUnit { get; set; }
        public string Description { get; set; }
        public string MasterProductId { get; set; }
        public string CategoryId { get; set; }
        public string CategoryId2 { get; set; }
        public string Vrsta { get; set; }
        public string KolGrupno { get; set; }
        public string JmGrupno { get; set; }
    }

    /// <summary>A price of a product in a price group.</summary>
    public class Pantheon_ProductpriceModel
    {
        /// <summary>
        /// Unlike the client price table, this one is keyed by Id alone. PriceGroupId, CurrencyIso
        /// and ProductId are ordinary columns here, not part of the key.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string PriceGroupId { get; set; }
        public string CurrencyIso { get; set; }
        public string ProductId { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>The stock of a product in a warehouse.</summary>
    public class Pantheon_ProductstockModel
    {
        [Key]
        public string WarehouseId { get; set; }
        /// <summary>
        /// Together with WarehouseId this gives one row per product per warehouse, so a product
        /// held in three warehouses has three rows, each with its own Stock and Available.
        /// </summary>
        [Key]
        public string ProductId { get; set; }
        public decimal Stock { get; set; }
        public decimal Available { get; set; }
    }

    /// <summary>A sales person.</summary>
    public class Pantheon_SalesPersonModel
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    /// <summary>A run of the Pantheon synchronisation.</summary>
    public class Pantheon_SyncLogModel
    {
        /// <summary>
        /// This is the only table in this file keyed by a Guid rather than a code, so every logged
        /// run is its own row, even when Sproc and TargetTable repeat.
        /// </summary>
        [Key]
        public Guid Uid { get; set; }
        public DateTime CreateDate { get; set; }
        public string Sproc { get; set; }
        public string TargetTable { get; set; }
        public string Result { get; set; }
    }

    /// <summary>A warehouse.</summary>
    public class Pantheon_WarehousesModel
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
