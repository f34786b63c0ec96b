namespace B2BAdmin50.Localization
{
    /// <summary>
    /// Marker type of the app's string resources (IStringLocalizer&lt;Admin&gt;). There is no
    /// resource file yet, so each key shows as its own text.
    /// </summary>
    public class Admin
    {
    }
}
