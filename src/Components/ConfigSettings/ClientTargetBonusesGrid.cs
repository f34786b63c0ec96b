/*
 * Shows one client's target bonuses in a Syncfusion grid with paging, filtering, sorting, dialog
 * editing and Excel export, plus a modal for importing bonuses from a file. On initialization the
 * component builds the API URL from configuration and puts the client's id into the request
 * headers, so the grid's OData data manager reads and writes only that client's rows. The
 * toolbar's upload button opens the modal, which hosts ImportClientTargetBonuses together with a
 * Deactivate checkbox. When the import reports it has finished, the modal closes and the grid
 * reloads from the server.
 */
using System.Collections.Generic;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public class ClientTargetBonusesGrid : BaseGridComponent<ClientTargetBonusModel>
    {
        [Inject]
        private HttpClient Http { get; set; } = null!;

        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; } = null!;
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        /// <summary>
        /// Used twice: as the ClientId request header for the grid's data calls and as the client
        /// passed to the import component.
        /// </summary>
        [Parameter]
        public Guid ClientUid { get; set; }

        [Parameter]
        public string ClientName { get; set; } = string.Empty;

        /// <summary>
        /// Set only by ToggleDeactivate from the footer checkbox; each change re-renders the modal
        /// body, which passes the new value to ImportClientTargetBonuses.
        /// </summary>
        private bool Deactivate = false;

        /// <summary>
        /// Assigned by the reference capture when the modal first renders, so it is null until
        /// then; ToolbarClickHandler and OnFileUploaded both depend on it.
        /// </summary>
        private Modal ModalUploadBonuses { get; set; } = null!;

        /// <summary>
        /// Renders a card that holds the grid, with the import modal as a sibling after it. Each
        /// element, attribute and component carries a sequence number that rises in source order
        /// for the diffing step, so anything new needs its own increasing number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "col-12");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "card mt-1");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "card-header");
            __builder.OpenElement(6, "p");
            __builder.AddAttribute(7, "class", "card-text");
            __builder.AddContent(8, Local[""].Value);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "card-content");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "card-body");

            __builder.OpenComponent<SfGrid<ClientTargetBonusModel>>(14);
            // Built-in toolbar items get ids prefixed with this grid ID, and ToolbarClickHandler
            // compares against "ClientTargetBonusesGrid_excelexport", so changing the ID means
            // changing that check too.
            __builder.AddAttribute(15, "ID", "ClientTargetBonusesGrid");
            __builder.AddAttribute(16, "AllowExcelExport", true);
            __builder.AddAttribute(17, "AllowPaging", true);
            __builder.AddAttribute(18, "AllowFiltering", true);
            __builder.AddAttribute(19, "AllowSorting", true);
            // Four built-in actions plus a custom item whose Id "UploadBonuses" is the value
            // ToolbarClickHandler matches to open the import modal.
            __builder.AddAttribute(20, "Toolbar", new List<object>
            {
                "Add",
                "Edit",
                "Delete",
                "ExcelExport",
                new ItemModel
                {
                    Text = Local["ClientTargetBonus_ImportBonuses"].Value,
                    TooltipText = Local["BTN_IMPORT"].Value,
                    PrefixIcon = "bx bx-upload",
                    Id = "UploadBonuses"
                }
            });
            __builder.AddAttribute(21, "Width", "100%");
            __builder.AddAttribute(22, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEditSettings>(23);
                gridBuilder.AddAttribute(24, "AllowAdding", true);
                gridBuilder.AddAttribute(25, "AllowEditing", true);
                gridBuilder.AddAttribute(26, "ShowDeleteConfirmDialog", true);
                gridBuilder.AddAttribute(27, "AllowDeleting", true);
                // Add and edit use a popup dialog showing the grid columns, and deletes ask for
                // confirmation first.
                gridBuilder.AddAttribute(28, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(30);
                // The filter type and the page sizes come from the inherited base grid component
                // rather than from this file.
                gridBuilder.AddAttribute(31, "Type", DefaultFilterMenu);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(33);
                gridBuilder.AddAttribute(34, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(35, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<ClientTargetBonusModel>>(37);
                // Toolbar clicks go to this class's handler, while action failures and completions
                // go to the inherited generic handlers.
                gridBuilder.AddAttribute(38, "OnToolbarClick",
                    EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClickHandler));
                gridBuilder.AddAttribute(39, "OnActionFailure",
                    EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<ClientTargetBonusModel>));
                gridBuilder.AddAttribute(40, "OnActionComplete",
                    EventCallback.Factory.Create<ActionEventArgs<ClientTargetBonusModel>>(this, OnGridSuccess<ClientTargetBonusModel>));
                gridBuilder.CloseComponent();

                // Every paging, filtering, sorting and CRUD request goes to ApiUrl as an OData v4
                // query and carries HeaderData, so the server sees the ClientId header on each
                // call.
                gridBuilder.OpenComponent<SfDataManager>(42);
                gridBuilder.AddAttribute(43, "Headers", HeaderData);
                gridBuilder.AddAttribute(44, "Url", ApiUrl);
                gridBuilder.AddAttribute(45, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.AddComponentReferenceCapture(46, value => dm = (SfDataManager)value);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(48);
                gridBuilder.AddAttribute(49, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // Hidden primary-key column; edits and deletes use Uid to identify the row
                    // they send to the server.
                    columnsBuilder.OpenComponent<GridColumn>(50);
                    columnsBuilder.AddAttribute(51, "Field", "Uid");
                    columnsBuilder.AddAttribute(52, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(53, "Visible", false);
                    columnsBuilder.AddAttribute(54, "Width", "0");
                    columnsBuilder.CloseComponent();

                    // Kept hidden so that the value stays part of the row data without being
                    // shown.
                    columnsBuilder.OpenComponent<GridColumn>(56);
                    columnsBuilder.AddAttribute(57, "Field", "ClientUid");
                    columnsBuilder.AddAttribute(58, "Visible", false);
                    columnsBuilder.AddAttribute(59, "Width", "0");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(61);
                    columnsBuilder.AddAttribute(62, "Width", "180");
                    columnsBuilder.AddAttribute(63, "Field", "StartDate");
                    columnsBuilder.AddAttribute(64, "HeaderText", Local["ClientTargetBonus_StartDate"].Value);
                    // Format "d" shows only the short date, dropping the time part of the value.
                    columnsBuilder.AddAttribute(65, "Type", ColumnType.DateTime);
                    columnsBuilder.AddAttribute(66, "Format", "d");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(68);
                    columnsBuilder.AddAttribute(69, "Width", "180");
                    columnsBuilder.AddAttribute(70, "Field", "EndDate");
                    columnsBuilder.AddAttribute(71, "HeaderText", Local["ClientTargetBonus_EndDate"].Value);
                    columnsBuilder.AddAttribute(72, "Type", ColumnType.DateTime);
                    columnsBuilder.AddAttribute(73, "Format", "d");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(75);
                    columnsBuilder.AddAttribute(76, "Width", "180");
                    columnsBuilder.AddAttribute(77, "Field", "Bonus");
                    columnsBuilder.AddAttribute(78, "HeaderText", Local["ClientTargetBonus_Bonus"].Value);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(80);
                    columnsBuilder.AddAttribute(81, "Width", "180");
                    columnsBuilder.AddAttribute(82, "Field", "Target");
                    // Typed as Long so that filtering and editing treat the target as a number.
                    columnsBuilder.AddAttribute(83, "Type", ColumnType.Long);
                    columnsBuilder.AddAttribute(84, "HeaderText", Local["ClientTargetBonus_Target"].Value);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(86);
                    columnsBuilder.AddAttribute(87, "Width", "180");
                    columnsBuilder.AddAttribute(88, "Field", "TargetType");
                    columnsBuilder.AddAttribute(89, "HeaderText", Local["ClientTargetBonus_TargetType"].Value);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(91);
                    columnsBuilder.AddAttribute(92, "Width", "180");
                    columnsBuilder.AddAttribute(93, "Field", "Active");
                    columnsBuilder.AddAttribute(94, "HeaderText", Local["ClientTargetBonus_Active"].Value);
                    columnsBuilder.AddAttribute(95, "Type", ColumnType.Boolean);
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance that ToolbarClickHandler uses for export and OnFileUploaded
            // uses for refresh.
            __builder.AddComponentReferenceCapture(96, value => Grid = (SfGrid<ClientTargetBonusModel>)value);
            __builder.CloseComponent();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            // Kept hidden until ModalUploadBonuses.Open() is called from the toolbar handler.
            __builder.OpenComponent<Modal>(98);
            __builder.AddAttribute(99, "Width", 800);
            __builder.AddAttribute(100, "Title", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(101, Local["POWEREDITOR_CLIENTTARGETBONUSES_enAction_Upload_Title"].Value);
            }));
            __builder.AddAttribute(102, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<ImportClientTargetBonuses>(103);
                bodyBuilder.AddAttribute(104, "ClientUid", ClientUid);
                bodyBuilder.AddAttribute(105, "Deactivate", Deactivate);
                // The import component raises this when its upload is done, which triggers
                // OnFileUploaded.
                bodyBuilder.AddAttribute(106, "UploadFinished", EventCallback.Factory.Create(this, OnFileUploaded));
                bodyBuilder.CloseComponent();
            }));
            __builder.AddAttribute(107, "Footer", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.OpenElement(108, "div");
                footerBuilder.AddAttribute(109, "class", "form-check");
                footerBuilder.OpenElement(110, "input");
                footerBuilder.AddAttribute(111, "class", "form-check-input");
                footerBuilder.AddAttribute(112, "type", "checkbox");
                // Shows the current Deactivate value, and together with the onchange handler below
                // this forms a manual two-way binding.
                footerBuilder.AddAttribute(113, "checked", Deactivate);
                footerBuilder.AddAttribute(114, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ToggleDeactivate));
                footerBuilder.AddAttribute(115, "OnClose", "CloseImportModal");
                footerBuilder.CloseElement();
                footerBuilder.OpenElement(117, "label");
                footerBuilder.AddAttribute(118, "class", "form-check-label");
                footerBuilder.AddContent(119, Local["POWEREDITOR_CLIENTTARGETBONUSES_enAction_Checkbox"].Value);
                footerBuilder.CloseElement();
                footerBuilder.CloseElement();

                footerBuilder.OpenElement(121, "button");
                footerBuilder.AddAttribute(122, "class", "btn btn-primary btn-sm");
                footerBuilder.AddAttribute(123, "type", "button");
                // Closes the modal without calling the import component; Deactivate keeps its
                // current value for the next opening.
                footerBuilder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalUploadBonuses.Close()));
                footerBuilder.AddContent(125, Local["BTN_CANCEL"].Value);
                footerBuilder.CloseElement();
            }));
            __builder.AddComponentReferenceCapture(126, value => ModalUploadBonuses = (Modal)value);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Runs before the first render, so ApiUrl and the header are already set when the data
        /// manager sends its first request.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Plain concatenation, so BasePath must end with a slash. For example, "/admin/" gives
            // "/admin/api/ClientTargetBonus/". If the key is missing, the null is concatenated as
            // an empty string and the URL becomes the relative "api/ClientTargetBonus/".
            ApiUrl = Configuration["BasePath"] + "api/ClientTargetBonus/";
            // Set once during initialization; a later change to ClientUid without a new
            // initialization does not update this header.
            HeaderData["ClientId"] = ClientUid.ToString();
        }

        /// <summary>
        /// Handles toolbar click event.
        /// </summary>
        public async Task ToolbarClickHandler(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            //Excel export handler
            if (args.Item.Id == "ClientTargetBonusesGrid_excelexport")
            {
                // Exports the grid's data to an Excel file through the grid's own export support.
                await Grid.ExportToExcelAsync();
            }
            // Separate checks rather than else-if; the two ids differ, so a single click matches
            // at most one branch.
            if (args.Item.Id == "UploadBonuses")
            {
                ModalUploadBonuses.Open();
            }

        }

        /// <summary>
        /// When Deactivate checkbox changes
        /// </summary>
        private void ToggleDeactivate(ChangeEventArgs e)
        {
            // The checkbox change event carries a boolean value here, and the cast assumes it; the
            // new state then reaches the import component on the next render.
            Deactivate = (bool)e.Value;
        }

        /// <summary>
        /// Called through the import component's UploadFinished callback.
        /// </summary>
        public async Task OnFileUploaded()
        {
            ModalUploadBonuses.Close();
            // Reloads the grid from the server so that imported rows, and rows deactivated by the
            // import, appear without a manual reload.
            await Grid.Refresh();
        }
    }
}
