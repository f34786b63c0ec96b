/*
 * A Blazor component that shows an editable, paged and filterable Syncfusion grid of shipping
 * price ranges for one shipping method price, selected by ShippingMethodPriceUid.
 * OnInitializedAsync builds the endpoint URL from the BasePath setting and that uid, and adds the
 * uid to the inherited HeaderData. BuildRenderTree then hands both to an SfDataManager, which
 * loads and saves rows through the OData v4 adaptor. The grid and data manager instances are
 * captured into the inherited Grid and dm fields for use elsewhere.
 */
using B2BAdmin.Models;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Newtonsoft.Json;
using System.Net.Http.Json;
using Syncfusion.Blazor.DropDowns;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components.ConfigSettings;
/// <summary>
/// Authorization is required before this grid renders. Its defaults for filter type, page sizes,
/// bool filter values and the change handler all come from BaseGridComponent.
/// </summary>
[Authorize]
public class ShippingMethodPriceGrid : BaseGridComponent<ShippingMethodPriceRange>
{
    /// <summary>
    /// Identifies the parent record. It forms the URL's last segment and is sent as a request
    /// header, so it must be set by the parent before initialization.
    /// </summary>
    [Parameter]public Guid ShippingMethodPriceUid { get; set; }
    /// <summary>
    /// Although declared as a parameter, OnInitializedAsync overwrites this value, so any value
    /// passed in by a parent is replaced.
    /// </summary>
    [Parameter]public string  ApiShippingMethodPrice { get; set; }
    [Inject] private HttpClient Http { get; set; }
    [Inject] private IStringLocalizer<Admin> Local { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        ApiShippingMethodPrice = Configuration["BasePath"] + "api/ShippingMethodPriceRange/" + ShippingMethodPriceUid.ToString();
        // Runs after the base initialization, so it adds to whatever headers the base set up; the
        // data manager attaches these headers to its requests.
        HeaderData.Add("ShippingMethodPriceUid", ShippingMethodPriceUid.ToString());
    }

    /// <summary>
    /// The render tree is built by hand rather than from markup. Each sequence number must stay
    /// unique and stable within its builder so Blazor's diffing can match nodes between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card mt-1");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-header");
        builder.OpenElement(6, "p");
        builder.AddAttribute(7, "class", "card-text");
        builder.AddContent(8, Local[""].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "card-content");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "card-body");

        // This is the grid inside card-body; the four CloseElement calls at the end close the
        // wrapping divs in reverse order.
        builder.OpenComponent<SfGrid<ShippingMethodPriceRange>>(14);
        builder.AddAttribute(15, "ID", "ShippingMethodPriceGrid");
        builder.AddAttribute(16, "AllowResizing", true);
        builder.AddAttribute(17, "AllowPaging", true);
        builder.AddAttribute(18, "AllowFiltering", true);
        builder.AddAttribute(19, "AllowSorting", true);
        // The toolbar buttons only work together with the Allow flags in GridEditSettings below.
        builder.AddAttribute(20, "Toolbar", new List<string> { "Add", "Edit", "Delete" });
        builder.AddAttribute(21, "Width", "100%");
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridEditSettings>(23);
            grid.AddAttribute(24, "AllowAdding", true);
            grid.AddAttribute(25, "AllowEditing", true);
            grid.AddAttribute(26, "ShowDeleteConfirmDialog", true);
            grid.AddAttribute(27, "AllowDeleting", true);
            // Dialog mode opens a popup form for add and edit, and the ValidationRules set on the
            // columns are enforced there.
            grid.AddAttribute(28, "Mode", EditMode.Dialog);
            grid.CloseComponent();

            grid.OpenComponent<GridFilterSettings>(30);
            grid.AddAttribute(31, "Type", DefaultFilterMenu);
            grid.CloseComponent();

            grid.OpenComponent<GridPageSettings>(33);
            grid.AddAttribute(34, "PageSizes", DefaultPageSizes);
            grid.AddAttribute(35, "PageSize", DefaultPageSize);
            grid.CloseComponent();

            // The data manager is the grid's only data source. Paging, sorting and filtering are
            // sent to the server as OData v4 queries instead of being done in memory.
            grid.OpenComponent<SfDataManager>(37);
            grid.AddAttribute(38, "Headers", HeaderData);
            grid.AddAttribute(39, "Url", ApiShippingMethodPrice);
            grid.AddAttribute(40, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            // The captured reference lets the inherited code reach the data manager directly, for
            // example to query or refresh outside the grid's own actions.
            grid.AddComponentReferenceCapture(41, value => dm = (SfDataManager)value);
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(43);
            grid.AddAttribute(44, "ChildContent", (RenderFragment)(columns =>
            {
                // A local helper that makes a column mandatory in the edit dialog. The caller
                // passes the sequence number so each attribute keeps its own fixed slot.
                void AddRequired(int sequence) =>
                    columns.AddAttribute(sequence, "ValidationRules", new ValidationRules { Required = true });

                // The first three columns are hidden but marked as primary keys and required, so
                // their values travel with each row for edit and delete while staying out of view.
                columns.OpenComponent<GridColumn>(45);
                columns.AddAttribute(46, "Width", "180");
                columns.AddAttribute(47, "Field", "uid");
                columns.AddAttribute(48, "HeaderText", "Uid");
                columns.AddAttribute(49, "IsPrimaryKey", true);
                columns.AddAttribute(50, "Visible", false);
                AddRequired(51);
                columns.AddAttribute(52, "TextAlign", TextAlign.Right);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(54);
                columns.AddAttribute(55, "Width", "120");
                columns.AddAttribute(56, "Field", "currency_uid");
                columns.AddAttribute(57, "HeaderText", "Currency_Uid");
                columns.AddAttribute(58, "IsPrimaryKey", true);
                columns.AddAttribute(59, "Visible", false);
                AddRequired(60);
                columns.AddAttribute(61, "TextAlign", TextAlign.Right);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(63);
                columns.AddAttribute(64, "Width", "180");
                columns.AddAttribute(65, "Field", "terms_shipping_method_uid");
                columns.AddAttribute(66, "HeaderText", "Terms_shipping_method_uid");
                columns.AddAttribute(67, "IsPrimaryKey", true);
                columns.AddAttribute(68, "Visible", false);
                AddRequired(69);
                columns.AddAttribute(70, "TextAlign", TextAlign.Right);
                columns.CloseComponent();

                // Numeric range and price columns get localized headers. Only tag is left
                // optional; every other visible column is required.
                columns.OpenComponent<GridColumn>(72);
                columns.AddAttribute(73, "Field", "from");
                columns.AddAttribute(74, "HeaderText", Local["ShippingMethodPriceRange_From"].Value);
                AddRequired(75);
                columns.AddAttribute(76, "Width", "150");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(78);
                columns.AddAttribute(79, "Field", "to");
                columns.AddAttribute(80, "HeaderText", Local["ShippingMethodPriceRange_To"].Value);
                AddRequired(81);
                columns.AddAttribute(82, "Width", "150");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(84);
                columns.AddAttribute(85, "Field", "price");
                columns.AddAttribute(86, "HeaderText", Local["ShippingMethodPriceRange_Price"].Value);
                AddRequired(87);
                columns.AddAttribute(88, "Width", "150");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(90);
                columns.AddAttribute(91, "Field", "base_price");
                columns.AddAttribute(92, "HeaderText", Local["ShippingMethodPriceRange_BasePrice"].Value);
                AddRequired(93);
                columns.AddAttribute(94, "Width", "150");
                columns.CloseComponent();

                // The active flag is shown as a checkbox, edited with a boolean editor, and
                // filtered through a drop-down instead of the default filter UI.
                columns.OpenComponent<GridColumn>(96);
                columns.AddAttribute(97, "Field", "active");
                columns.AddAttribute(98, "HeaderText", "isActive");
                columns.AddAttribute(99, "DisplayAsCheckBox", true);
                AddRequired(100);
                columns.AddAttribute(101, "EditType", EditType.BooleanEdit);
                columns.AddAttribute(102, "Width", "150");
                // The grid calls this template with a filter context and expects the drop-down it
                // renders to write the chosen value back into that context.
                columns.AddAttribute(103, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                {
                    // The template relies on the context being a PredicateModel<bool>. Any other
                    // type makes predicate null, and the Value access on the following lines would
                    // then throw.
                    var predicate = context as PredicateModel<bool>;
                    filter.OpenComponent<SfDropDownList<bool, BoolFilterValue>>(104);
                    filter.AddAttribute(105, "DataSource", boolFilterValues);
                    filter.AddAttribute(106, "Value", predicate.Value);
                    // Value, ValueChanged and ValueExpression together form a two-way binding:
                    // picking an item sets predicate.Value, which the grid then uses as the filter
                    // value.
                    filter.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => predicate.Value = value));
                    filter.AddAttribute(108, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => predicate.Value));
                    filter.AddAttribute(109, "ChildContent", (RenderFragment)(dropDown =>
                    {
                        dropDown.OpenComponent<DropDownListEvents<bool, BoolFilterValue>>(110);
                        // Besides the binding, every selection change also calls the inherited
                        // boolchange handler.
                        dropDown.AddAttribute(111, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool, BoolFilterValue>>(this, boolchange));
                        dropDown.CloseComponent();
                        // Maps the Value and Text properties of each BoolFilterValue item to the
                        // drop-down's stored value and its shown label.
                        dropDown.OpenComponent<DropDownListFieldSettings>(113);
                        dropDown.AddAttribute(114, "Value", "Value");
                        dropDown.AddAttribute(115, "Text", "Text");
                        dropDown.CloseComponent();
                    }));
                    filter.CloseComponent();
                }));
                columns.CloseComponent();

                // Tag is the only visible column without a Required rule, so it can be left empty
                // in the edit dialog.
                columns.OpenComponent<GridColumn>(117);
                columns.AddAttribute(118, "Field", "tag");
                columns.AddAttribute(119, "HeaderText", Local["ShippingMethodPriceRange_Tag"].Value);
                columns.AddAttribute(120, "Width", "150");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(122);
                columns.AddAttribute(123, "Field", "discount");
                columns.AddAttribute(124, "HeaderText", Local["ShippingMethodPriceRange_Discount"].Value);
                AddRequired(125);
                columns.AddAttribute(126, "Width", "150");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(128);
                columns.AddAttribute(129, "Field", "discount_threshold");
                columns.AddAttribute(130, "HeaderText", Local["ShippingMethodPriceRange_DiscountTrashold"].Value);
                AddRequired(131);
                columns.AddAttribute(132, "Width", "150");
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        // The reference capture comes after all the grid's attributes and child content, as
        // RenderTreeBuilder requires, and stores the grid in the inherited Grid field.
        builder.AddComponentReferenceCapture(133, value => Grid = (SfGrid<ShippingMethodPriceRange>)value);
        builder.CloseComponent();

        // These four closes match the col-12, card, card-content and card-body divs from the
        // innermost outward.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
