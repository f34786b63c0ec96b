using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A generic id/name pair for drop-downs; Id is a string so it can hold any key.</summary>
    public class KeyValueModel
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A Guid/name pair for drop-downs and auto-completes.</summary>
    public class GuidNameModel
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
    }

    /// <summary>An uploaded image with its file name and MIME type.</summary>
    public class ImageUploadModel
    {
        public byte[] Image { get; set; }
        public string ImageName { get; set; }
        public string ImageType { get; set; }
    }

    /// <summary>A widget on the dashboard with its parameters.</summary>
    public class DashboardModel
    {
        public string Widget { get; set; }
        public int Order { get; set; }
        public Dictionary<string, string> Parametars { get; set; }
    }

    /// <summary>A platform user (sales person, driver, ...).</summary>
    public class UserModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A currency.</summary>
    public class CurrencyModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A unit of measure.</summary>
    public class MeasureUnitModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The answer of a file upload that matches the rows against sales items.</summary>
    public class FileUploadResult
    {
        public List<B2BAdmin.Models.SalesItem> foundItems { get; set; }
        public List<string> notFoundIdentifiers { get; set; }
        public List<Guid> notFoundUids { get; set; }
    }
}
