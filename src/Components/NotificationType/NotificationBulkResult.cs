/*
 * Abstract Blazor component that renders a notification's Content under a localized heading and
 * parses it as JSON. A JSON object becomes a two-column table of localized property names and
 * their values, with array values shown as bullet lists through RenderValue. Anything else,
 * including invalid JSON, a null Content or a top-level array, is shown as plain text. Subclasses
 * supply only TitleKey, the resource key of the heading.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50.Components.NotificationType
{
    /// <summary>
    /// Shows the result of a bulk import that a notification's Content carries as JSON: each
    /// property as a row, a list of records as a table. Content that is not JSON shows as text.
    /// </summary>
    public abstract class NotificationBulkResult : ComponentBase
    {
        [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Parameter] public string Content { get; set; }

        protected abstract string TitleKey { get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "notification-bulk-result");
            builder.OpenElement(2, "h5");
            builder.AddContent(3, Local[TitleKey].Value);
            builder.CloseElement();
            // A parse failure leaves root null so the text branch runs; a null Content is parsed
            // as an empty string, which fails in the same way and then shows nothing.
            JsonElement? root = null;
            try { root = JsonDocument.Parse(Content ?? "").RootElement; } catch (JsonException) { }
            // Only a top-level object gets the table: "[1,2]" or "42" parse successfully but still
            // fall to the text branch and show Content unchanged.
            if (root is { ValueKind: JsonValueKind.Object } result)
            {
                builder.OpenElement(4, "table");
                builder.AddAttribute(5, "class", "table table-sm");
                // The same sequence numbers repeat for each property, which the renderer accepts
                // for elements emitted in a loop.
                foreach (var property in result.EnumerateObject())
                {
                    builder.OpenElement(6, "tr");
                    builder.OpenElement(7, "th");
                    // Property names serve as localization keys, so {"Imported": 5} shows the
                    // localized text for "Imported" beside 5; a name with no resource shows as the
                    // key itself.
                    builder.AddContent(8, Local[property.Name].Value);
                    builder.CloseElement();
                    builder.OpenElement(9, "td");
                    RenderValue(builder, property.Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(10, "p");
                builder.AddContent(11, Content);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Scalars are written straight into the cell: strings through GetString, so without their
        /// JSON quotes, and other kinds through ToString; only arrays get a list.
        /// </summary>
        private static void RenderValue(RenderTreeBuilder builder, JsonElement value)
        {
            if (value.ValueKind != JsonValueKind.Array)
            {
                builder.AddContent(20, value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString());
                return;
            }
            builder.OpenElement(21, "ul");
            foreach (var item in value.EnumerateArray())
            {
                builder.OpenElement(22, "li");
                // Each array item becomes one list entry; an object item is flattened to
                // name/value pairs, e.g. {"Code":"A1","Error":"missing"} becomes "Code: A1, Error:
                // missing".
                builder.AddContent(23, item.ValueKind == JsonValueKind.Object
                    ? string.Join(", ", item.EnumerateObject().Select(p => p.Name + ": " + p.Value))
                    : item.ToString());
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    /// <summary>Result of a bulk image import (ImportMedia).</summary>
    public class NotificationBulkImageResult : NotificationBulkResult
    {
        protected override string TitleKey => "NotificationBulkImageResult";
    }

    /// <summary>Result of a bulk import of sales list items (ImportSalesListItems).</summary>
    public class NotificationBulkSalesListItemResult : NotificationBulkResult
    {
        protected override string TitleKey => "NotificationBulkSalesListItemResult";
    }
}
