// Stand-in for Syncfusion.Blazor.RichTextEditor (not served by any registry): the editor is a
// text area bound both ways to its HTML value; toolbar and image settings are accepted as given.
// Written from the app's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.RichTextEditor
{
    public enum ToolbarCommand
    {
        Separator, Bold, Italic, Underline, StrikeThrough, FontName, FontSize, FontColor, BackgroundColor, LowerCase, UpperCase,
        Formats, Alignments, OrderedList, UnorderedList, Outdent, Indent, CreateLink, Image, CreateTable, SourceCode, Undo, Redo,
        Print, FullScreen, ClearFormat, InsertCode,
    }

    public enum ToolbarType { Expand, MultiRow }
    public enum SaveFormat { Blob, Base64 }

    public class ToolbarItemModel
    {
        public ToolbarCommand Command { get; set; }
    }

    public class ImageResponse
    {
        public string Headers { get; set; }
    }

    public class ImageSuccessEventArgs
    {
        public ImageResponse Response { get; set; }
    }

    public class SfRichTextEditor : SfInputBase<string>
    {
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
        /// <summary>
        /// Accepted but not applied: the text area passes the HTML through as typed, whereas
        /// Syncfusion's editor sanitizes the value when this is true.
        /// </summary>
        [Parameter] public bool EnableHtmlSanitizer { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
            builder.OpenElement(1, "textarea");
            builder.AddAttribute(2, "class", "e-richtexteditor form-control");
            builder.AddAttribute(3, "style", $"width:{Width ?? "100%"};height:{Height ?? "auto"}");
            builder.AddAttribute(4, "value", Value);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value as string)));
            builder.CloseElement();
        }
    }

    public class RichTextEditorToolbarSettings : ComponentBase
    {
        /// <summary>
        /// Items and Type are stored, but nothing here renders a toolbar.
        /// </summary>
        [Parameter] public List<ToolbarItemModel> Items { get; set; }
        [Parameter] public ToolbarType Type { get; set; }
    }

    public class RichTextEditorImageSettings : ComponentBase
    {
        [Parameter] public SaveFormat SaveFormat { get; set; }
    }
}
