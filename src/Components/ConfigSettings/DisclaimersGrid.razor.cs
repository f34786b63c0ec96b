/*
 * Shows disclaimer records in an editable Syncfusion grid built in code rather than markup, with
 * paging, filtering, sorting, resizing and an Add toolbar button. Rows are loaded and saved
 * through an OData v4 data manager at the configured BasePath plus api/Disclaimers, sending the
 * base component's HeaderData. Adding a row opens a dialog whose field editors come from the edit
 * templates: two dropdowns for a child client and a client group, each with its own OData source,
 * and a rich text editor for the text. Every editor writes straight into the Disclaimer row the
 * grid is editing. Grid action failures and completions go to the base class handlers.
 */
using System.Linq.Expressions;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.RichTextEditor;
using DialogSettings = Syncfusion.Blazor.Grids.DialogSettings;

namespace B2BAdmin50.Components.ConfigSettings;

/// <summary>
/// Razor code class for Disclaimers Grid component.
/// </summary>
[Authorize]
public class DisclaimersGrid : BaseGridComponent<Disclaimer>
{
    [Inject] private HttpClient Http { get; set; }
    [Inject] private IStringLocalizer<Admin> Local { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    /// <summary>
    /// The dialog is 850px wide so the 772px-wide rich text editor from TextEditTemplate fits
    /// inside it.
    /// </summary>
    private DialogSettings DialogParams = new DialogSettings { Width = "850px" };
    /// <summary>
    /// MultiRow wraps toolbar items onto extra rows instead of hiding the overflow.
    /// </summary>
    private ToolbarType Tooltype = ToolbarType.MultiRow;
    /// <summary>
    /// List order is the order of the buttons on the editor toolbar, and each Separator entry draws
    /// a divider between groups.
    /// </summary>
    private List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
        {
            new ToolbarItemModel(){ Command = ToolbarCommand.Bold },
            new ToolbarItemModel(){ Command = ToolbarCommand.Italic },
            new ToolbarItemModel(){ Command = ToolbarCommand.Underline },
            new ToolbarItemModel(){ Command = ToolbarCommand.StrikeThrough },
            new ToolbarItemModel(){ Command = ToolbarCommand.FontName },
            new ToolbarItemModel(){ Command = ToolbarCommand.FontSize },
            new ToolbarItemModel(){ Command = ToolbarCommand.FontColor },
            new ToolbarItemModel(){ Command = ToolbarCommand.BackgroundColor },
            new ToolbarItemModel(){ Command = ToolbarCommand.LowerCase },
            new ToolbarItemModel(){ Command = ToolbarCommand.UpperCase },
            new ToolbarItemModel(){ Command = ToolbarCommand.Separator },
            new ToolbarItemModel(){ Command = ToolbarCommand.Formats },
            new ToolbarItemModel(){ Command = ToolbarCommand.Alignments },
            new ToolbarItemModel(){ Command = ToolbarCommand.OrderedList },
            new ToolbarItemModel(){ Command = ToolbarCommand.UnorderedList },
            new ToolbarItemModel(){ Command = ToolbarCommand.Outdent },
            new ToolbarItemModel(){ Command = ToolbarCommand.Indent },
            new ToolbarItemModel(){ Command = ToolbarCommand.Separator },
            new ToolbarItemModel(){ Command = ToolbarCommand.CreateLink },
            new ToolbarItemModel(){ Command = ToolbarCommand.Image },
            new ToolbarItemModel(){ Command = ToolbarCommand.CreateTable },
            new ToolbarItemModel(){ Command = ToolbarCommand.Separator },
            new ToolbarItemModel(){ Command = ToolbarCommand.SourceCode },
            new ToolbarItemModel(){ Command = ToolbarCommand.FullScreen },
            new ToolbarItemModel(){ Command = ToolbarCommand.Separator },
            new ToolbarItemModel(){ Command = ToolbarCommand.Undo },
            new ToolbarItemModel(){ Command = ToolbarCommand.Redo },
        };

    protected override async Task OnInitializedAsync()
    {
        // The base class is initialized first, and only then is ApiUrl assigned.
        await base.OnInitializedAsync();
        // Plain concatenation with no separator added, so BasePath must end with a slash. For
        // example, "/b2b/" gives "/b2b/api/Disclaimers".
        ApiUrl = Configuration["BasePath"] + "api/Disclaimers";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers in a render tree only need to be unique, stable literals within one
        // builder method. That is why each RenderFragment method in this class starts again at 0.
        builder.OpenComponent<SfGrid<Disclaimer>>(0);
        builder.AddAttribute(1, "ID", "DisclaimersGrid");
        builder.AddAttribute(2, "AllowResizing", true);
        builder.AddAttribute(3, "AllowPaging", true);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "AllowSorting", true);
        builder.AddAttribute(6, "Toolbar", new List<string> { "Add" });
        builder.AddAttribute(7, "Width", "100%");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
        // Stores the rendered grid instance in the base class Grid property so that base class
        // code can act on it after rendering.
        builder.AddComponentReferenceCapture(9, component => Grid = (SfGrid<Disclaimer>)component);
        builder.CloseComponent();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPageSettings>(0);
        // Page sizes, page size and filter type are defaults shared through the base class, so all
        // grids built on it page and filter the same way.
        builder.AddAttribute(1, "PageSizes", DefaultPageSizes);
        builder.AddAttribute(2, "PageSize", DefaultPageSize);
        builder.CloseComponent();

        builder.OpenComponent<GridEditSettings>(3);
        builder.AddAttribute(4, "AllowAdding", true);
        // Dialog mode makes the grid show each column's EditTemplate inside a popup, sized by
        // DialogParams.
        builder.AddAttribute(5, "Mode", EditMode.Dialog);
        builder.AddAttribute(6, "Dialog", DialogParams);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(7);
        builder.AddAttribute(8, "Type", DefaultFilterMenu);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<Disclaimer>>(9);
        // Both callbacks are created with this component as the receiver, so the base class
        // handlers run in this component's context and it re-renders afterwards.
        builder.AddAttribute(10, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<Disclaimer>));
        builder.AddAttribute(11, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<Disclaimer>>(this, OnGridSuccess<Disclaimer>));
        builder.CloseComponent();

        builder.OpenComponent<SfDataManager>(12);
        builder.AddAttribute(13, "Headers", HeaderData);
        builder.AddAttribute(14, "Url", ApiUrl);
        builder.AddAttribute(15, "Adaptor", Adaptors.ODataV4Adaptor);
        // Captures the data manager into the base class field dm, separately from the grid
        // reference.
        builder.AddComponentReferenceCapture(16, component => dm = (SfDataManager)component);
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(17);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        // This hidden column is the primary key the grid uses to match edited or saved rows to
        // their records. It has width 0 and no header.
        builder.AddAttribute(1, "Field", "uid");
        builder.AddAttribute(2, "IsPrimaryKey", true);
        builder.AddAttribute(3, "Visible", false);
        builder.AddAttribute(4, "Width", "0");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "child_client_uid");
        // The string from the localizer is cast explicitly because the attribute expects a plain
        // string rather than a LocalizedString.
        builder.AddAttribute(7, "HeaderText", (string)Local["Disclaimer_ChildClient"]);
        builder.AddAttribute(8, "Width", "150");
        // The column is bound to the foreign key child_client_uid, but the display template shows
        // the related ChildClient name. Filtering and editing still work on the Guid.
        builder.AddAttribute(9, "Template", (RenderFragment<object>)ChildClientTemplate);
        builder.AddAttribute(10, "EditTemplate", (RenderFragment<object>)ChildClientEditTemplate);
        builder.AddAttribute(11, "FilterTemplate", (RenderFragment<object>)ChildClientFilterTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(12);
        builder.AddAttribute(13, "Field", "client_group_uid");
        builder.AddAttribute(14, "HeaderText", (string)Local["Disclaimer_ClientGroup"]);
        builder.AddAttribute(15, "Width", "200");
        builder.AddAttribute(16, "Template", (RenderFragment<object>)ClientGroupTemplate);
        builder.AddAttribute(17, "EditTemplate", (RenderFragment<object>)ClientGroupEditTemplate);
        builder.AddAttribute(18, "FilterTemplate", (RenderFragment<object>)ClientGroupFilterTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(19);
        builder.AddAttribute(20, "Width", "240");
        // There is no FilterTemplate here, so the text column uses the grid's default filter for
        // this field.
        builder.AddAttribute(21, "Field", "text");
        builder.AddAttribute(22, "HeaderText", (string)Local["Disclaimer_Text"]);
        builder.AddAttribute(23, "Template", (RenderFragment<object>)TextTemplate);
        builder.AddAttribute(24, "EditTemplate", (RenderFragment<object>)TextEditTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(25);
        builder.AddAttribute(26, "Field", "valid_from");
        builder.AddAttribute(27, "HeaderText", (string)Local["Disclaimer_ValidFrom"]);
        // DateTime.Now is read each time BuildColumns runs, so a new row defaults to the current
        // date and time at the last render. The "d" format then shows only the short date part.
        builder.AddAttribute(28, "DefaultValue", DateTime.Now);
        builder.AddAttribute(29, "Format", "d");
        builder.AddAttribute(30, "Width", "100");
        builder.CloseComponent();
    }

    private RenderFragment ChildClientTemplate(object context) => builder =>
    {
        // The grid passes the row's Disclaimer as context.
        var disclaimer = context as Disclaimer;
        // With no related client loaded, an empty span is rendered instead, so the cell stays
        // blank. For example, a disclaimer that has only a client group shows nothing in this
        // column.
        if (disclaimer.ChildClient != null)
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, disclaimer.ChildClient.name);
            builder.CloseElement();
            return;
        }
        builder.AddMarkupContent(2, "<span></span>");
    };

    private RenderFragment ChildClientEditTemplate(object context) => builder =>
    {
        var disclaimer = context as Disclaimer;
        builder.OpenElement(0, "label");
        builder.AddContent(1, (string)Local["Disclaimer_ChildClient"]);
        builder.CloseElement();
        builder.OpenComponent<SfDropDownList<Guid?, ClientBasicInfoModel>>(2);
        builder.AddAttribute(3, "Placeholder", (string)Local["Disclaimer_Placeholder_SelectClient"]);
        builder.AddAttribute(4, "EnableVirtualization", true);
        builder.AddAttribute(5, "AllowFiltering", true);
        // Value, ValueChanged and ValueExpression together make up the same two-way binding that
        // @bind-Value would generate. ValueChanged writes the chosen Guid straight into the row
        // being edited, which is the object the grid saves. ValueExpression gives forms validation
        // a field to attach to.
        builder.AddAttribute(6, "Value", disclaimer.child_client_uid);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => disclaimer.child_client_uid = value));
        builder.AddAttribute(8, "ValueExpression", (Expression<Func<Guid?>>)(() => disclaimer.child_client_uid));
        // Each dropdown gets its own data manager from BasicInfoDataSource. With virtualization
        // and filtering turned on, items are fetched from the endpoint as the user scrolls or
        // types.
        builder.AddAttribute(9, "ChildContent", BasicInfoDataSource("api/ClientsBasicInfo"));
        builder.CloseComponent();
    };

    private RenderFragment ChildClientFilterTemplate(object context) => builder =>
    {
        // In a filter template the grid passes a PredicateModel. Setting its Value supplies the
        // Guid that the column filter compares against child_client_uid.
        var predicate = context as PredicateModel<Guid?>;
        builder.OpenComponent<SfDropDownList<Guid?, ClientBasicInfoModel>>(0);
        builder.AddAttribute(1, "EnableVirtualization", true);
        builder.AddAttribute(2, "AllowFiltering", true);
        builder.AddAttribute(3, "Value", predicate.Value);
        builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => predicate.Value = value));
        builder.AddAttribute(5, "ValueExpression", (Expression<Func<Guid?>>)(() => predicate.Value));
        builder.AddAttribute(6, "ChildContent", BasicInfoDataSource("api/ClientsBasicInfo"));
        builder.CloseComponent();
    };

    private RenderFragment ClientGroupTemplate(object context) => builder =>
    {
        var disclaimer = context as Disclaimer;
        // Works the same way as the child client template, but reads the related ClientGroup's
        // GroupName.
        if (disclaimer.ClientGroup != null)
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, disclaimer.ClientGroup.GroupName);
            builder.CloseElement();
            return;
        }
        builder.AddMarkupContent(2, "<span></span>");
    };

    private RenderFragment ClientGroupEditTemplate(object context) => builder =>
    {
        // Mirrors the child client editor. It binds client_group_uid instead and loads items from
        // api/ClientGroupsBasicInfo.
        var disclaimer = context as Disclaimer;
        builder.OpenElement(0, "label");
        builder.AddContent(1, (string)Local["Disclaimer_ClientGroup"]);
        builder.CloseElement();
        builder.OpenComponent<SfDropDownList<Guid?, ClientGroupBasicInfoModel>>(2);
        builder.AddAttribute(3, "Placeholder", (string)Local["Disclaimer_Placeholder_SelectClientGroup"]);
        builder.AddAttribute(4, "EnableVirtualization", true);
        builder.AddAttribute(5, "AllowFiltering", true);
        builder.AddAttribute(6, "Value", disclaimer.client_group_uid);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => disclaimer.client_group_uid = value));
        builder.AddAttribute(8, "ValueExpression", (Expression<Func<Guid?>>)(() => disclaimer.client_group_uid));
        builder.AddAttribute(9, "ChildContent", BasicInfoDataSource("api/ClientGroupsBasicInfo"));
        builder.CloseComponent();
    };

    private RenderFragment ClientGroupFilterTemplate(object context) => builder =>
    {
        // Uses the same filter mechanism as ChildClientFilterTemplate, applied to
        // client_group_uid.
        var predicate = context as PredicateModel<Guid?>;
        builder.OpenComponent<SfDropDownList<Guid?, ClientGroupBasicInfoModel>>(0);
        builder.AddAttribute(1, "EnableVirtualization", true);
        builder.AddAttribute(2, "AllowFiltering", true);
        builder.AddAttribute(3, "Value", predicate.Value);
        builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => predicate.Value = value));
        builder.AddAttribute(5, "ValueExpression", (Expression<Func<Guid?>>)(() => predicate.Value));
        builder.AddAttribute(6, "ChildContent", BasicInfoDataSource("api/ClientGroupsBasicInfo"));
        builder.CloseComponent();
    };

    /// <summary>
    /// Supplies the shared child content for every client and client group dropdown: an OData v4
    /// data manager at BasePath plus the given path, sending the same HeaderData as the grid, and
    /// field settings that map each item.
    /// </summary>
    private RenderFragment BasicInfoDataSource(string path) => builder =>
    {
        builder.OpenComponent<SfDataManager>(0);
        builder.AddAttribute(1, "Headers", HeaderData);
        // This is joined the same way as ApiUrl, so it depends on BasePath ending in a slash too.
        builder.AddAttribute(2, "Url", Configuration["BasePath"] + path);
        builder.AddAttribute(3, "Adaptor", Adaptors.ODataV4Adaptor);
        builder.CloseComponent();
        builder.OpenComponent<DropDownListFieldSettings>(4);
        // "Name" and "Uid" must match the property names returned by the endpoint. The dropdown
        // shows Name and stores Uid, which is the Guid? written into the bound field.
        builder.AddAttribute(5, "Text", "Name");
        builder.AddAttribute(6, "Value", "Uid");
        builder.CloseComponent();
    };

    private RenderFragment TextTemplate(object context) => builder =>
    {
        var disclaimer = context as Disclaimer;
        if (disclaimer.text != null)
        {
            builder.OpenElement(0, "span");
            // white-space normal lets long disclaimer text wrap inside the fixed-width column
            // rather than stay on one line.
            builder.AddAttribute(1, "style", "white-space: normal;");
            // AddContent writes the string as encoded text, not as markup.
            builder.AddContent(2, disclaimer.text);
            builder.CloseElement();
            return;
        }
        builder.AddMarkupContent(3, "<span></span>");
    };

    private RenderFragment TextEditTemplate(object context) => builder =>
    {
        var disclaimer = context as Disclaimer;
        builder.OpenElement(0, "label");
        builder.AddContent(1, (string)Local["Disclaimer_Text"]);
        builder.CloseElement();
        builder.OpenComponent<SfRichTextEditor>(2);
        // With the sanitizer enabled, the editor sanitizes the HTML it handles before the value
        // reaches disclaimer.text.
        builder.AddAttribute(3, "EnableHtmlSanitizer", true);
        builder.AddAttribute(4, "Height", "350");
        builder.AddAttribute(5, "Width", "772");
        builder.AddAttribute(6, "Value", disclaimer.text);
        // Every change from the editor replaces disclaimer.text on the row being edited, so the
        // grid's save sends the latest HTML.
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => disclaimer.text = value));
        builder.AddAttribute(8, "ValueExpression", (Expression<Func<string>>)(() => disclaimer.text));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildEditorSettings);
        builder.CloseComponent();
    };

    private void BuildEditorSettings(RenderTreeBuilder builder)
    {
        // The image and toolbar settings are child components of the editor, so they are added
        // through its ChildContent rather than as attributes.
        builder.OpenComponent<RichTextEditorImageSettings>(0);
        // Images inserted in the editor are inlined as base64 in the saved text, so they still
        // show after reload and for other viewers.
        builder.AddAttribute(1, "SaveFormat", SaveFormat.Base64);
        builder.CloseComponent();
        builder.OpenComponent<RichTextEditorToolbarSettings>(2);
        // The toolbar uses the MultiRow type and the Tools list set up in the fields, so the
        // toolbar's content and order are changed there.
        builder.AddAttribute(3, "Type", Tooltype);
        builder.AddAttribute(4, "Items", Tools);
        builder.CloseComponent();
    }
}
