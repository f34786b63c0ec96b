namespace B2BAdmin.ViewModels
{
    /// <summary>An application of the platform whose cache or API can be reset.</summary>
    public class AspnetApplicationModel
    {
        public Guid ApplicationId { get; set; }
        public string ApplicationName { get; set; }
    }

    public class SiteSettingsModel
    {
        public Guid Uid { get; set; }
        public Guid ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
