/*
 * Third step of a discount-creation wizard, where the user picks the products the discount applies
 * to, or flips a switch to apply it to all products. Products arrive from an expandable selector
 * panel or from an uploaded Excel file, and all of them end up in Model.ProductList. That list is
 * shown in a pageable grid where each row can be deleted. After each change to the list, and after
 * each change to SelectAllProducts reported by the model, RefreshCanWizardContinue recomputes
 * whether the cascading wizard may advance and sets the warning text shown next to the switch.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Blazored.LocalStorage;

namespace B2BAdmin50.Components.Discounts.Wizard
{
    /// <summary>
    /// Only authorized users can render this step; the markup is built by hand in BuildRenderTree
    /// rather than from a template.
    /// </summary>
    [Authorize]
    public class NewDiscountStepThree: ComponentBase
    {
        public List<SalesItem> selectedItems = new List<SalesItem>();

        /// <summary>
        /// Builds the API addresses by appending fixed paths to the configured BasePath, so
        /// BasePath must end with a separator. It then works out the wizard's continue state before
        /// anything renders.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            ApiSalesItemUrl = Configuration["BasePath"] + "api/salesitem";
            UploadUri = Configuration["BasePath"] + "api/UploadData";
            // Reads both Model and wizard, so both must already be supplied by the parent when
            // initialization runs.
            RefreshCanWizardContinue();

            if (Model != null)
            {
                // Subscribing lets a change to SelectAllProducts made through the switch's binding
                // reach RefreshCanWizardContinue.
                Model.PropertyChanged += ViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to SelectAllProducts; any other property name is ignored. Changes to
        /// ProductList are not reported here, so every handler that edits the list calls
        /// RefreshCanWizardContinue itself.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectAllProducts")
            {
                RefreshCanWizardContinue();
            }
        }

        /// <summary>
        /// The step may continue when all products are selected or at least one product is listed.
        /// For example, SelectAllProducts false and an empty list gives CanContinue false and a
        /// non-empty warning; adding one item gives Count 1, CanContinue true and an empty warning.
        /// </summary>
        private void RefreshCanWizardContinue()
        {
            var canContinue = Model.SelectAllProducts || Model.ProductList.Count > 0;
            wizard.CanContinue = canContinue;

            NoProductsMessage = canContinue ? "" : "Potrebno je unijeti proizvode";
        }

        private string ApiSalesItemUrl;
        private string NoProductsMessage { get; set; } = "";
        /// <summary>
        /// Inline style of the product selector panel. "visibility:collapse" hides the panel but
        /// keeps its table layout; "visibility:visible" shows it; "display:none", set by
        /// OnAddItemsClick, removes it from the layout.
        /// </summary>
        private string ShowHideProductSelectorStyle = "display:table;visibility:collapse;";
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it is null until the
        /// first render has finished.
        /// </summary>
        private ProductSelectorExpandable productSelector;
        private SfGrid<SalesItem> Grid;

        private bool IsDialogProductsVisible { get; set; }
        private bool IsDialogUploadVisible { get; set; }


        private string UploadUri { get; set; }
        private string DeleteUri { get; set; }

        private ExcelDataUploader ExcelUploader { get; set; }

        /// <summary>
        /// Shows the product selector by changing its inline style rather than by adding or
        /// removing it from the render tree.
        /// </summary>
        private void ShowProductSelector()
        {
            ShowHideProductSelectorStyle = "display:table;visibility:visible;";
            IsDialogProductsVisible = true;
        }

        /// <summary>
        /// Collapses the product selector panel and also closes the upload dialog, because both
        /// flags feed the markup.
        /// </summary>
        private void HideProductSelector()
        {
            ShowHideProductSelectorStyle = "display:table;visibility:collapse;";
            IsDialogUploadVisible = false;
        }


        /// <summary>
        /// Does nothing while SelectAllProducts is on, since a product list has no effect then.
        /// Otherwise it shows the panel and asks the selector to reload.
        /// </summary>
        private void OpenProductsDialog()
        {
            if (!Model.SelectAllProducts)
            {
                ShowProductSelector();
                productSelector.Refresh();
            }
        }


        private void OpenUploadDialog()
        {
            IsDialogUploadVisible = true;
        }


        /// <summary>
        /// Handler for the × button in the upload dialog's header. It closes the dialog and resets
        /// the uploader so the next opening starts with no file.
        /// </summary>
        void OnOverlayclick(MouseEventArgs arg)
        {
            HideProductSelector();
            ExcelUploader.Reset();
        }


        /// <summary>
        /// Adds an item only when no listed item has the same uid, so picking a product twice keeps
        /// a single entry. The grid is not redrawn here; OnAddItemsClick does that once the user
        /// confirms.
        /// </summary>
        void OnItemAdded(SalesItem item)
        {
            if (!Model.ProductList.Any(x=>x.uid == item.uid))
            {
                Model.ProductList.Add(item);
            }

            RefreshCanWizardContinue();
        }

        void OnItemRemoved(SalesItem item)
        {
            // Matches by uid rather than by reference, because the selector may pass a different
            // instance of the same product. Only the first match is removed, and an item not in
            // the list is ignored.
            if (Model.ProductList.Any(x=>x.uid == item.uid))
            {
                Model.ProductList.Remove(Model.ProductList.First(x=>x.uid == item.uid));
            }
            RefreshCanWizardContinue();

        }



        /// <summary>
        /// Confirms the selection: hides the selector panel completely and redraws the grid, which
        /// does not notice in-place changes to ProductList on its own.
        /// </summary>
        void OnAddItemsClick()
        {
            IsDialogProductsVisible = false;

            ShowHideProductSelectorStyle = "display:none";
            Grid.Refresh();
        }

        /// <summary>
        /// Removes the exact instance from the grid row, found by List.Remove using the item's
        /// equality, then redraws the grid and rechecks whether the wizard may continue.
        /// </summary>
        void OnRemoveSalesItem(SalesItem item)
        {
            Model.ProductList.Remove(item);
            Grid.Refresh();

            RefreshCanWizardContinue();
        }


        void OnFileUploaded(FileUploadResult result)
        {
            // Appends only the found items whose uid is not already listed. ToList runs the whole
            // filter before any Add, so each check sees the list as it was before this upload, and
            // two found items that share a uid would both be added.
            result.foundItems
                .Where(x => !Model.ProductList.Any(pl => pl.uid == x.uid))
                .ToList()
                .ForEach(x => Model.ProductList.Add(x));
            Grid.Refresh();

            RefreshCanWizardContinue();
        }

        /// <summary>
        /// Sequence numbers passed to the builder must stay fixed for each position in the code,
        /// because Blazor uses them to diff renders. Changing them shifts which elements and
        /// components are kept between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenProductsDialog));
            builder.AddAttribute(4, "class", "btn btn-primary btn-sm");
            builder.AddContent(5, "Odaberi proizvode");
            builder.CloseElement();

            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenUploadDialog));
            builder.AddAttribute(9, "class", "btn btn-primary btn-sm");
            builder.AddContent(10, "Upload datoteke");
            builder.CloseElement();

            // Static markup for the switch's label and an info icon whose tooltip text comes from
            // the data-original-title attribute.
            builder.AddMarkupContent(12,
                "<label for=\"firstName3\">\n        Primeni na svim proizvodima\n        " +
                "<a role=\"button\" data-toggle=\"tooltip\" data-placement=\"top\" title data-original-title=\"If checked, this discount can be used with other ones simultaneously. Please note that this feature works only for discounts with the same discount type. Right now, discounts with distinct types are already cumulative.\">" +
                "<i class=\"bx bxs-info-circle\"></i></a></label>\n\n    <br>\n\n    ");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "custom-control custom-switch custom-control-inline mt-50");

            builder.OpenElement(15, "input");
            builder.AddAttribute(16, "type", "checkbox");
            builder.AddAttribute(17, "class", "custom-control-input");
            builder.AddAttribute(18, "id", "customSwitch1");
            // Together with the binder on onchange and SetUpdatesAttributeName, this gives a
            // two-way binding: the checkbox shows Model.SelectAllProducts, and each toggle writes
            // the new value back to the model.
            builder.AddAttribute(19, "checked", BindConverter.FormatValue(Model.SelectAllProducts));
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.SelectAllProducts = value, Model.SelectAllProducts));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();

            builder.AddMarkupContent(21, "\n        <label class=\"custom-control-label mr-1\" for=\"customSwitch1\"></label>\n\n        ");

            builder.OpenElement(22, "span");
            // Shows the warning set by RefreshCanWizardContinue; it is empty whenever the wizard
            // may continue.
            builder.AddContent(23, NoProductsMessage);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(24, "\n\n<div class=\"row\"></div>\n\n");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "row");

            // Modal upload dialog. VisibleChanged writes the dialog's own open or close state back
            // to IsDialogUploadVisible, so the flag stays in step with the dialog.
            builder.OpenComponent<SfDialog>(27);
            builder.AddAttribute(28, "Width", "900px");
            builder.AddAttribute(29, "IsModal", true);
            builder.AddAttribute(30, "Visible", IsDialogUploadVisible);
            builder.AddAttribute(31, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { IsDialogUploadVisible = value; }));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(33);
                dialog.AddAttribute(34, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(35, "div");
                    content.AddAttribute(36, "class", "card");

                    content.OpenElement(37, "div");
                    content.AddAttribute(38, "class", "card-header");
                    content.AddMarkupContent(39, "<h4 class=\"card-title\">Upload excel datoteke</h4>\n                        ");
                    content.OpenElement(40, "button");
                    content.AddAttribute(41, "type", "button");
                    content.AddAttribute(42, "class", "close");
                    content.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOverlayclick));
                    content.AddMarkupContent(44, "<span>×</span>");
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(46, "div");
                    content.AddAttribute(47, "class", "card-content");
                    content.OpenElement(48, "div");
                    content.AddAttribute(49, "class", "card-body");
                    content.OpenElement(50, "div");
                    content.AddAttribute(51, "class", "table-response");

                    // The uploader posts the file to UploadUri and reports its matches through
                    // UploadFinished, which feeds OnFileUploaded. Its captured reference is used
                    // by OnOverlayclick to reset it.
                    content.OpenComponent<ExcelDataUploader>(52);
                    content.AddAttribute(53, "UploadUri", UploadUri);
                    content.AddAttribute(54, "DeleteUri", DeleteUri);
                    content.AddAttribute(55, "UploadFinished", EventCallback.Factory.Create<FileUploadResult>(this, OnFileUploaded));
                    content.AddComponentReferenceCapture(56, value => ExcelUploader = (ExcelDataUploader)value);
                    content.CloseComponent();

                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(58, "div");
            // The panel stays in the render tree at all times; only this style decides whether it
            // is seen.
            builder.AddAttribute(59, "style", ShowHideProductSelectorStyle);
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "card");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "card-content");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "card-body");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "table-response");

            builder.OpenComponent<ProductSelectorExpandable>(68);
            // The selector gets the model's list and reports each pick or unpick through ItemAdded
            // and ItemRemoved, which keep ProductList free of duplicate uids.
            builder.AddAttribute(69, "salesItems", Model.ProductList);
            builder.AddAttribute(70, "ItemAdded", EventCallback.Factory.Create<SalesItem>(this, OnItemAdded));
            builder.AddAttribute(71, "ItemRemoved", EventCallback.Factory.Create<SalesItem>(this, OnItemRemoved));
            builder.AddComponentReferenceCapture(72, value => productSelector = (ProductSelectorExpandable)value);
            builder.CloseComponent();

            builder.OpenElement(74, "button");
            builder.AddAttribute(75, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddItemsClick));
            builder.AddContent(77, "Dodaj proizvode");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The grid binds straight to Model.ProductList, so the handlers that change the list
            // call Grid.Refresh to bring the rows up to date.
            builder.OpenComponent<SfGrid<SalesItem>>(79);
            builder.AddAttribute(80, "ID", "NewDiscountStepThreeGrid");
            builder.AddAttribute(81, "DataSource", Model.ProductList);
            builder.AddAttribute(82, "AllowResizing", true);
            builder.AddAttribute(83, "AllowPaging", true);
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridColumns>(85);
                gridContent.AddAttribute(86, "ChildContent", (RenderFragment)(columns =>
                {
                    // Hidden uid column marked as the primary key, so the grid can identify rows.
                    columns.OpenComponent<GridColumn>(87);
                    columns.AddAttribute(88, "Field", "uid");
                    columns.AddAttribute(89, "HeaderText", "SalesItemId");
                    columns.AddAttribute(90, "IsPrimaryKey", true);
                    columns.AddAttribute(91, "Visible", false);
                    columns.AddAttribute(92, "Width", "10");
                    columns.AddAttribute(93, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(94, "TextAlign", TextAlign.Right);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(96);
                    columns.AddAttribute(97, "Field", "name");
                    columns.AddAttribute(98, "HeaderText", "Artikl");
                    columns.AddAttribute(99, "ValidationRules", new ValidationRules { Required = true });
                    columns.AddAttribute(100, "Width", "50");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(102);
                    columns.AddAttribute(103, "Field", "identifier");
                    columns.AddAttribute(104, "HeaderText", "Šifra");
                    columns.AddAttribute(105, "ValidationRules", new ValidationRules { Required = false });
                    columns.AddAttribute(106, "Width", "20");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(108);
                    columns.AddAttribute(109, "Field", "default_group_name");
                    columns.AddAttribute(110, "HeaderText", "Grupa");
                    columns.AddAttribute(111, "ValidationRules", new ValidationRules { Required = false });
                    columns.AddAttribute(112, "Width", "20");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(114);
                    columns.AddAttribute(115, "HeaderText", "Produzi");
                    columns.AddAttribute(116, "Width", "10");
                    // Each row gets a delete button. The row context is cast to SalesItem and
                    // passed to OnRemoveSalesItem.
                    columns.AddAttribute(117, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var salesItem = context as SalesItem;
                        cell.OpenElement(118, "div");
                        cell.AddAttribute(119, "class", "btn btn-primary btn-sm");
                        cell.AddAttribute(120, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRemoveSalesItem(salesItem)));
                        cell.AddContent(121, "Obrisi");
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(122, value => Grid = (SfGrid<SalesItem>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The enclosing wizard, provided as a cascading value; its CanContinue flag is set by
        /// RefreshCanWizardContinue.
        /// </summary>
        [CascadingParameter] protected internal B2BAdmin50.Components.Wizard wizard { get; set; }



        /// <summary>
        /// Shared wizard state. ProductList and SelectAllProducts are read and changed in place, so
        /// later steps see the same values.
        /// </summary>
        [Parameter]
        public CreateDiscountWizardModel Model { get; set; }


        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private ILocalStorageService localStore { get; set; }

    }
}
