namespace B2BAdmin50.Components
{
    /// <summary>
    /// Choice of the platform application with its settings: that is the work of
    /// Pages.PlatformSettings, so the selector is that component (without its route).
    /// </summary>
    public class ApplicationSelector : Pages.PlatformSettings
    {
    }
}
