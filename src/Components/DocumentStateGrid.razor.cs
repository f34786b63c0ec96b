/*
 * Shows and edits DocumentState records in a Syncfusion grid whose data is read and written
 * through an OData v4 endpoint, with the endpoint path built from configuration. The render tree
 * is written by hand: BuildRenderTree opens the grid, BuildGridContent adds settings, events and
 * the data manager, BuildColumns defines the columns, and BuildTypeEditor supplies the dialog
 * editor for the type column. Paging, filter and header values, the success and failure handlers,
 * and the Grid and dm references all belong to the base class. Labels come from the Admin
 * localizer through Translate.
 */
namespace B2BAdmin50.Components;

using B2BAdmin.Models;
using B2BAdmin.ViewModels.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

[Authorize]
public class DocumentStateGrid : BaseGridComponent<DocumentState>
{
    #region Fields
    #endregion
    #region Properties

    [Inject] private IStringLocalizer<Localization.Admin> Local { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }

    #endregion
    #region Methods

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // ApiUrl is set only after the base initialisation has finished. The two parts are joined
        // with no separator, so BasePath must end with a slash: "/app/" gives
        // "/app/api/DocumentState".
        ApiUrl = Configuration["BasePath"] + "api/DocumentState";
    }

    public string Translate(string value)
    {
        // The localizer indexer returns a LocalizedString, which converts to string here. The
        // standard localizer falls back to the key itself when no resource matches.
        return Local[value];
    }

    /// <summary>
    /// The key is the enum member's integer value and the text is its localized member name. For
    /// example, a member named Open with value 2 becomes (2, Translate("Open")).
    /// </summary>
    private KeyValuePair<int, string> ToEnumItem(enDocumentStateType enumValue)
    {
        return new KeyValuePair<int, string>((int)enumValue, Translate(enumValue.ToString()));
    }

    /// <summary>
    /// Sequence numbers must stay constant for each source position so that Blazor's diff can match
    /// frames between renders. Each RenderFragment method starts its own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<DocumentState>>(0);
        builder.AddAttribute(1, "ID", "DocumentStateGrid");
        builder.AddAttribute(2, "AllowResizing", true);
        builder.AddAttribute(3, "AllowPaging", true);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "AllowSorting", true);
        builder.AddAttribute(6, "Toolbar", new List<string> { "Add", "Edit", "Delete" });
        builder.AddAttribute(7, "Width", "100%");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
        // Grid is assigned only after the grid component has been created. Before the first render
        // completes, Grid is still unset.
        builder.AddComponentReferenceCapture(9, component => Grid = (SfGrid<DocumentState>)component);
        builder.CloseComponent();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridEditSettings>(0);
        builder.AddAttribute(1, "AllowAdding", true);
        builder.AddAttribute(2, "AllowEditing", true);
        builder.AddAttribute(3, "ShowDeleteConfirmDialog", true);
        builder.AddAttribute(4, "AllowDeleting", true);
        builder.AddAttribute(5, "Mode", EditMode.Dialog);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(6);
        builder.AddAttribute(7, "Type", DefaultFilterMenu);
        builder.CloseComponent();

        builder.OpenComponent<GridPageSettings>(8);
        builder.AddAttribute(9, "PageSizes", DefaultPageSizes);
        builder.AddAttribute(10, "PageSize", DefaultPageSize);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<DocumentState>>(11);
        // Both handlers are generic base-class methods and are bound here to DocumentState. The
        // grid calls them when a data operation fails or completes.
        builder.AddAttribute(12, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<DocumentState>));
        builder.AddAttribute(13, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<DocumentState>>(this, OnGridSuccess<DocumentState>));
        builder.CloseComponent();

        builder.OpenComponent<SfDataManager>(14);
        builder.AddAttribute(15, "Headers", HeaderData);
        builder.AddAttribute(16, "Url", ApiUrl);
        builder.AddAttribute(17, "Adaptor", Adaptors.ODataV4Adaptor);
        // dm receives the data manager instance once it renders, in the same way that Grid is
        // captured.
        builder.AddComponentReferenceCapture(18, component => dm = (SfDataManager)component);
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(19);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Width", "180");
        // The hidden uid column is the primary key. The grid uses it to identify which row an edit
        // or delete applies to.
        builder.AddAttribute(2, "Field", "uid");
        builder.AddAttribute(3, "IsPrimaryKey", true);
        builder.AddAttribute(4, "Visible", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Width", "180");
        builder.AddAttribute(7, "Field", "client_uid");
        builder.AddAttribute(8, "Visible", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(9);
        builder.AddAttribute(10, "Width", "180");
        builder.AddAttribute(11, "Field", "name");
        builder.AddAttribute(12, "HeaderText", Translate("DocumentState_Name"));
        builder.AddAttribute(13, "ValidationRules", new ValidationRules { Required = true });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddAttribute(15, "Width", "180");
        builder.AddAttribute(16, "Field", "TypeName");
        builder.AddAttribute(17, "HeaderText", Translate("DocumentState_Type"));
        // The display template shows the localized TypeName rather than the raw value. The context
        // object is the row, cast back to DocumentState.
        builder.AddAttribute(18, "Template", (RenderFragment<object>)(context => typeBuilder =>
        {
            string typeName = (context as DocumentState).TypeName;
            typeBuilder.OpenElement(0, "span");
            typeBuilder.AddContent(1, Translate(typeName.ToString()));
            typeBuilder.CloseElement();
        }));
        // Editing this column uses the dropdown from BuildTypeEditor. That dropdown writes to the
        // type field, not to TypeName.
        builder.AddAttribute(19, "EditTemplate", (RenderFragment<object>)(context => editBuilder => BuildTypeEditor(editBuilder, context as DocumentState)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(20);
        builder.AddAttribute(21, "Width", "180");
        builder.AddAttribute(22, "Field", "color");
        builder.AddAttribute(23, "HeaderText", Translate("DocumentState_Color"));
        builder.AddAttribute(24, "ValidationRules", new ValidationRules { Required = true });
        builder.CloseComponent();
    }

    private void BuildTypeEditor(RenderTreeBuilder builder, DocumentState state)
    {
        // The item list is rebuilt every time the editor renders, with one entry per
        // enDocumentStateType member, in Enum.GetValues order.
        List<KeyValuePair<int, string>> items = Enum.GetValues(typeof(enDocumentStateType))
            .Cast<enDocumentStateType>()
            .Select(ToEnumItem)
            .ToList();

        builder.OpenElement(0, "label");
        builder.AddContent(1, Translate("DocumentState_Type"));
        builder.CloseElement();

        builder.OpenComponent<SfDropDownList<short, KeyValuePair<int, string>>>(2);
        builder.AddAttribute(3, "DataSource", items);
        // The dropdown is enabled only while uid is the empty Guid, which is the case for a row
        // being added. Rows that already exist keep their type unchanged.
        builder.AddAttribute(4, "Enabled", state.uid == Guid.Empty || state.uid == default(Guid));
        builder.AddAttribute(5, "Value", state.type);
        // ValueChanged writes the choice straight into the row object being edited, so the
        // dialog's save sends the new type. ValueExpression identifies the bound field for
        // Blazor's binding and validation.
        builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<short>(this, value => { state.type = value; }));
        builder.AddAttribute(7, "ValueExpression", (Expression<Func<short>>)(() => state.type));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(fieldsBuilder =>
        {
            fieldsBuilder.OpenComponent<DropDownListFieldSettings>(0);
            // These settings map each pair's Key to the selected value and its Value to the
            // displayed text.
            fieldsBuilder.AddAttribute(1, "Value", "Key");
            fieldsBuilder.AddAttribute(2, "Text", "Value");
            fieldsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion
}
