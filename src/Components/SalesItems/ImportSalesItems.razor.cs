using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using System.Net.Http;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Navigations;
using B2BAdmin50.Localization;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components.SalesItems
{
    /// <summary>
    /// Import sales items operation component.
    ///
    /// Hosts the import component and a confirmation dialog for emptying the import list.
    /// </summary>
    [Authorize]
    public class ImportSalesItems : BaseGridComponent<SalesListItemModel>
    {
        private bool IsDialogDeleteVisible { get; set; }

        #region Injections
        /// <summary>
        /// Injection of the navigation manager
        /// </summary>
        [Inject] private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Dependency injection of the http client.
        /// </summary>
        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// Injection of the localizer
        /// </summary>
        [Inject] private IStringLocalizer<Admin> Local { get; set; }

        /// <summary>
        /// Dependency injection of the configuration. Used for retrieving the api url.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }
        #endregion

        #region Layout
        /// <summary>
        /// Builds the empty list confirmation dialog and the import component.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The confirmation dialog is rendered before the import component and stays hidden
            // until IsDialogDeleteVisible becomes true.
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "250px");
            builder.AddAttribute(2, "IsModal", true);
            builder.AddAttribute(3, "Visible", IsDialogDeleteVisible);
            // Keeps the flag in step when the dialog closes itself, so a later toolbar click can
            // show it again.
            builder.AddAttribute(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => IsDialogDeleteVisible = value));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(dialogContent =>
            {
                // Rendered without handlers, it adds no dialog event behaviour.
                dialogContent.OpenComponent<DialogEvents>(6);
                dialogContent.CloseComponent();

                dialogContent.OpenComponent<DialogTemplates>(8);
                dialogContent.AddAttribute(9, "Content", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(10, "<p>Da li sigurno želite da ispraznite listu?</p>\n\n            ");

                    content.OpenElement(11, "button");
                    content.AddAttribute(12, "class", "btn btn-primary btn-sm");
                    content.AddAttribute(13, "type", "button");
                    // Both buttons only toggle the flag; the dialog follows on the next render
                    // because the event callback re-renders this component.
                    content.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEmptyListOK));
                    content.AddMarkupContent(15, "\n                Isprazni\n            ");
                    content.CloseElement();

                    content.AddMarkupContent(16, "\n\n            ");

                    content.OpenElement(17, "button");
                    content.AddAttribute(18, "class", "btn btn-primary btn-sm");
                    content.AddAttribute(19, "type", "button");
                    content.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEmptyListCancel));
                    content.AddMarkupContent(21, "\n                Odustani\n            ");
                    content.CloseElement();
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();

            // Fully qualified because this class has the same name as the hosted component in the
            // parent namespace.
            builder.OpenComponent<B2BAdmin50.Components.ImportSalesItems>(23);
            builder.CloseComponent();
        }
        #endregion

        #region OnInitialized
        /// <summary>
        /// Handle initialization of the component.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        #endregion

        /// <summary>
        /// Refresh the current component view.
        /// </summary>
        public void RefreshMe()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Refresh the sales items grid.
        /// </summary>
        public void Refresh()
        {
            Console.WriteLine("refresh");
            // Grid is only assigned when a grid reference is captured; this render tree captures
            // none.
            Grid.Refresh();
        }

        /// <summary>
        /// Confirm emptying of the sales items import list and close the dialog.
        /// </summary>
        private async Task OnEmptyListOK()
        {
            // Only closes the dialog; the list itself is not emptied in this method.
            IsDialogDeleteVisible = false;
        }

        /// <summary>
        /// Handle toolbar click event.
        /// </summary>
        public void ToolbarClickHandler(ClickEventArgs args)
        {
            // Only the toolbar item whose Id is "Click" opens the confirmation; other items are
            // ignored.
            if (args.Item.Id == "Click")
            {
                IsDialogDeleteVisible = true;
            }
        }

        /// <summary>
        /// Cancel the sales items list emptiness.
        /// </summary>
        private async Task OnEmptyListCancel()
        {
            IsDialogDeleteVisible = false;
        }
    }
}
