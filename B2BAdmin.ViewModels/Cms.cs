using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A structured content item (news, banner, ...) as created or edited.</summary>
    public class NewStructureContentNewsModel
    {
        public Guid Uid { get; set; }
        public Guid TypeUid { get; set; }
        [Required]
        public string Name { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }
        public string CustomLink { get; set; }
        public DateTime From { get; set; }
        public DateTime? To { get; set; }
        public bool Active { get; set; }
        public byte[] Image { get; set; }
        public string ImageType { get; set; }
        /// <summary>The uploaded file as the uploader hands it over (a base64 data URL).</summary>
        public object File { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
    }
}
