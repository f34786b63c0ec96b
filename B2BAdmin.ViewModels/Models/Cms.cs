using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>The head of a structured content item (news, banner, ...).</summary>
    public class StructuredContentHeader
    {
        [Key]
        public Guid uid { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public DateTime content_date { get; set; }
        public DateTime? expire_date { get; set; }
        public bool is_active { get; set; }
        public StructuredContentType Type { get; set; }
    }

    /// <summary>The type of a structured content item; 0 and 1 are laid out differently.</summary>
    public class StructuredContentType
    {
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public int structured_content_type { get; set; }
    }
}
