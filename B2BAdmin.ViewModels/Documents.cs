/*
 * Carries documents between the admin pages and the API. DocumentModel holds a document's header
 * together with its DocumentItemModel lines. TransportDocumentModel and DispatchDocumentModel
 * describe a transport run and its dispatches, and DocumentTypeModel lists the available types.
 * All of these types are property bags with no behaviour; where present, [Key] names the Guid that
 * identifies a row, and [Required] marks the fields that the transport form validates.
 */
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A document (order, invoice, claim, ...) with its items.</summary>
    public class DocumentModel
    {
        /// <summary>
        /// Uid is the key the row is identified by. The int ID beside it is a separate number and
        /// is not part of the key.
        /// </summary>
        [Key]
        public Guid Uid { get; set; }
        public int ID { get; set; }
        public short DocumentType { get; set; }
        public string DocumentTypeName { get; set; }
        public short DocumentState { get; set; }
        public string DocumentStateName { get; set; }
        public string DocumentStateColor { get; set; }
        public string AdminCss { get; set; }
        public string ApplicationName { get; set; }
        public Guid ClientUid { get; set; }
        public string ClientName { get; set; }
        public string CreateUserName { get; set; }
        /// <summary>
        /// The dates are non-nullable, so a date that was never set arrives as DateTime.MinValue
        /// rather than null. Check for this before showing DeliveryDate, DueDate or EndDate.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public DateTime Date { get; set; }
        public DateTime DeliveryDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Reference { get; set; }
        public string Note { get; set; }
        public string Mem { get; set; }
        public string PaymentMethod { get; set; }
        public string ShippingMethod { get; set; }
        public string CurrencyName { get; set; }
        public string BillAddress { get; set; }
        public string ShipAddress { get; set; }
        public string ShipAddressCity { get; set; }
        public string ShipAddressStreet { get; set; }
        public string ShipAddressStreetNumber { get; set; }
        public string ShipAddressStreetSubnumber { get; set; }
        public decimal Total { get; set; }
        public decimal PayTotal { get; set; }
        public decimal WeightTotal { get; set; }
        /// <summary>Signature image (data URL).</summary>
        public string signature { get; set; }
        public string signaturename { get; set; }
        public List<DocumentItemModel> DocumentItems { get; set; }
    }

    /// <summary>An item (line) of a document.</summary>
    public class DocumentItemModel
    {
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
        public byte[] Image { get; set; }
        public string ImageType { get; set; }
        /// <summary>
        /// Items declare no key and no document id of their own. Their link to a document is their
        /// place in its DocumentItems list.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercentage { get; set; }
        public string DiscountString { get; set; }
        public decimal VatBase { get; set; }
        public decimal LineTotal { get; set; }
    }

    /// <summary>A dispatch document (shipment of an invoice) inside a transport document.</summary>
    public class DispatchDocumentModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string ReceiptNumber { get; set; }
        public string ChildReference { get; set; }
        public Guid ClientUid { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// IsPerson is nullable, so null is a third state beside true and false and should not be
        /// read as false.
        /// </summary>
        public bool? IsPerson { get; set; }
        public string Contact { get; set; }
        public string ContactPhone { get; set; }
        public string City { get; set; }
        public string CityName { get; set; }
        public string Street { get; set; }
        public string StreetName { get; set; }
        public string StreetNumber { get; set; }
        public string StreetSubNumber { get; set; }
        public string Zip { get; set; }
        public string Pak { get; set; }
        public string PostOffice { get; set; }
        public bool IsAddressValid { get; set; }
        public bool SaveClientDirection { get; set; }
        public string EmitClientName { get; set; }
        public string EmitClientPhone { get; set; }
        public string EmitClientCity { get; set; }
        public string EmitClientStreet { get; set; }
        public string EmitClientStreetNumber { get; set; }
        public string EmitClientStreetSubnumber { get; set; }
        public string EmitClientZip { get; set; }
        /// <summary>
        /// Optional here, unlike TransportDocumentModel.DeliveryCompanyUid, which the form
        /// requires. InternalDelivery is a separate flag stored beside it.
        /// </summary>
        public Guid? DeliveryCompanyUid { get; set; }
        public bool InternalDelivery { get; set; }
        public bool IsSpecialDocument { get; set; }
        /// <summary>0 open, 2 taken, 7 error, 60 awaiting processing.</summary>
        public int DocumentState { get; set; }
        public string DocumentStateName { get; set; }
        public string ColorClass { get; set; }
        /// <summary>1 not printed, 2 print failed, 3 printed.</summary>
        public int PrintState { get; set; }
        /// <summary>
        /// PrintDate can stay null while PrintState, a non-nullable int, always holds a value.
        /// </summary>
        public DateTime? PrintDate { get; set; }
        public decimal Total { get; set; }
        public decimal PayTotal { get; set; }
        /// <summary>
        /// ShippingPrice is the only nullable amount in this model, so a missing price can be told
        /// apart from a price of zero.
        /// </summary>
        public decimal? ShippingPrice { get; set; }
        public decimal WeightTotal { get; set; }
    }

    /// <summary>A transport document: a courier run with its dispatch documents.</summary>
    public class TransportDocumentModel
    {
        [Key]
        public Guid Uid { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only names.
        /// </summary>
        [Required]
        public string Name { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// DocumentState is a short here and on DocumentModel but an int on DispatchDocumentModel.
        /// Copying a dispatch state into either of them needs a cast.
        /// </summary>
        public short DocumentState { get; set; }
        public string DocumentStateName { get; set; }
        public string ColorClass { get; set; }
        public string CssAdmin { get; set; }
        /// <summary>
        /// Nullable so that Required can reject a form with no company selected. A plain Guid would
        /// default to Guid.Empty and always pass.
        /// </summary>
        [Required]
        public Guid? DeliveryCompanyUid { get; set; }
        public string DeliveryCompanyName { get; set; }
        public bool IsInternalDeliveryCompany { get; set; }
        public Guid DriverUid { get; set; }
        public string Driver { get; set; }
        public bool IsErrorMessageExists { get; set; }
    }
}

namespace B2BAdmin.ViewModels
{
    /// <summary>A document type (order, invoice, claim ...) of the portal (owner 0) or of an external system (owner 1).</summary>
    public class DocumentTypeModel
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Uid { get; set; }
        /// <summary>
        /// DocumentType is an int here while DocumentModel.DocumentType is a short, so comparing
        /// the two needs a conversion.
        /// </summary>
        public int DocumentType { get; set; }
        public string Name { get; set; }
        public short DocumentOwner { get; set; }
        public bool Active { get; set; }
    }
}
