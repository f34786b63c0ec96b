// Stand-in for Syncfusion.Blazor.Navigations (not served by any registry): toolbar items and
// their click args, written from the app's callers.
namespace Syncfusion.Blazor.Navigations
{
    public class ItemModel
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string TooltipText { get; set; }
        public string PrefixIcon { get; set; }
        public bool Disabled { get; set; }
    }

    public class ClickEventArgs
    {
        public ItemModel Item { get; set; }
        public bool Cancel { get; set; }
    }
}
