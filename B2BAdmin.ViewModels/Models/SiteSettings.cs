namespace B2BAdmin.Models
{
    /// <summary>A platform setting row.</summary>
    public class SiteSettings
    {
    }
}
