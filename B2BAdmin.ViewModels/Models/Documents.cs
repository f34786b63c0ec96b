using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>A state a document can be in.</summary>
    public class DocumentState
    {
        [Key]
        public Guid uid { get; set; }
        public Guid client_uid { get; set; }
        public string name { get; set; }
        public short type { get; set; }
        public string TypeName { get; set; }
        public string color { get; set; }
    }

    /// <summary>
    /// Document states the code compares with the int/short state of a document, so they are int
    /// constants rather than an enum.
    /// </summary>
    public static class DocumentStateType
    {
        public const int Open = 0;
        public const int ActAssigned = 60;
    }

    /// <summary>
    /// Kinds of document state. The state grid lists every value by its numeric value and shows
    /// the translation of its member name. The kinds are those DocumentStateType names.
    /// </summary>
    public enum enDocumentStateType
    {
        Open = DocumentStateType.Open,
        ActAssigned = DocumentStateType.ActAssigned,
    }

    /// <summary>Links a child document (invoice) to a master document (transport document).</summary>
    public class DocumentRelation
    {
        public Guid uid { get; set; }
        public Guid master_document_uid { get; set; }
        public Guid child_document_uid { get; set; }
    }

    /// <summary>A courier company.</summary>
    public class DeliveryCompany
    {
        public Guid uid { get; set; }
        public string name { get; set; }
        public bool isInternal { get; set; }
    }

    /// <summary>The last request sent to a courier for a document, with its answer.</summary>
    public class DeliveryCompanyRequest
    {
        public string request { get; set; }
        public string response { get; set; }
        /// <summary>';'-separated error messages.</summary>
        public string error_message { get; set; }
    }
}
