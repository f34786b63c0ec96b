/*
 * Serves a route settings page that lists routes in a grid inherited from the base grid component
 * and adds three custom toolbar actions. Initialization builds the toolbar, keeps direct
 * references to the three custom items, sets the breadcrumb and points ApiUrl at the routes
 * endpoint. Selecting a row stores its uid and enables the matching actions, and deselecting
 * disables all three. A toolbar click uses the stored uid to call the remove-driver, activate or
 * deactivate endpoint, then refreshes the grid; activate and deactivate ask for confirmation
 * first.
 */
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Linq;
using B2BAdmin50.Models;
using B2BAdmin50.Components;
using Syncfusion.Blazor.Popups;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Settings/Routes")]
    public partial class Routes : BaseGridComponent<B2BAdmin.Models.Route>
    {
        [Inject]
        protected SfDialogService DialogService { get; set; }
        [Inject]
        protected HttpClient Http { get; set; }
        [Inject]
        protected IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        protected IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        protected IConfiguration Configuration { get; set; }

        private string RemoveDriverUrl;
        /// <summary>
        /// Uid of the row selected last. Deselection does not clear it, so the toolbar handlers
        /// always use the last selected value.
        /// </summary>
        private System.Guid RouteUid;

        /// <summary>
        /// These point at the same objects held in ToolbarItems, so setting Disabled here changes
        /// what the toolbar shows.
        /// </summary>
        private ItemModel removeDriverToolbarItem;
        private ItemModel activateRouteToolbarItem;
        private ItemModel deactivateRouteToolbarItem;

        private List<object> ToolbarItems;

        protected override async Task OnInitializedAsync()
        {
            // "Add" and "Edit" are plain strings, while the custom actions are ItemModel objects
            // whose Ids ToolbarClickHandler matches. Each custom action starts disabled until a
            // row is selected.
            ToolbarItems = new List<object>()
            { "Add",
              "Edit",
              new ItemModel(){Text=Local["Toolbar_RemoveDriver"], TooltipText=Local["Toolbar_RemoveDriver"], PrefixIcon="bx bx-trash", Id="RemoveDriver", Disabled=true},
              new ItemModel(){Text=Local["Toolbar_ActivateRoute"], TooltipText=Local["Toolbar_ActivateRoute"], PrefixIcon="bx bxs-check-square", Id="ActivateRoute", Disabled=true},
              new ItemModel(){Text=Local["Toolbar_DeactivateRoute"], TooltipText=Local["Toolbar_DeactivateRoute"], PrefixIcon="bx bxs-x-square", Id="DeactivateRoute", Disabled=true}
            };

            // The as-cast turns the string entries into null, so their Id check fails and only the
            // ItemModel with this Id is found.
            removeDriverToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "RemoveDriver") as ItemModel;
            activateRouteToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "ActivateRoute") as ItemModel;
            deactivateRouteToolbarItem = ToolbarItems.FirstOrDefault(item => (item as ItemModel)?.Id == "DeactivateRoute") as ItemModel;

            await base.OnInitializedAsync();

            BreadcrumbService.SetBreadcrumbPath(new List<B2BAdmin50.Models.BreadcrumbPages> { new B2BAdmin50.Models.BreadcrumbPages() { Name = Local["Breadcrumb_Routes"], Uri = "/Settings/Routes" } });

            // Plain concatenation, so BasePath must end with a slash: a BasePath of "/" gives
            // "/api/Routes".
            ApiUrl = Configuration["BasePath"] + "api/Routes";
        }

        public void RowSelectHandler(RowSelectEventArgs<B2BAdmin.Models.Route> args)
        {
            B2BAdmin.Models.Route record = args.Data as B2BAdmin.Models.Route;
            // A null or non-Route payload changes no item but still re-renders.
            if (record != null)
            {
                RouteUid = record.uid;
                removeDriverToolbarItem.Disabled = false;
                // Only one of the two state actions is enabled per row: an active route enables
                // deactivate and an inactive one enables activate.
                if (record.active)
                {
                    deactivateRouteToolbarItem.Disabled = false;
                }
                if (!record.active)
                {
                    activateRouteToolbarItem.Disabled = false;
                }
            }
            // Re-renders so the toolbar picks up the changed Disabled flags.
            StateHasChanged();
        }

        public void RowDeselectHandler(RowDeselectEventArgs<B2BAdmin.Models.Route> args)
        {
            removeDriverToolbarItem.Disabled = true;
            activateRouteToolbarItem.Disabled = true;
            deactivateRouteToolbarItem.Disabled = true;
            StateHasChanged();
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            if (args.Item.Id == "RemoveDriver")
            {
                // Built from RouteUid, so it targets the row selected last.
                RemoveDriverUrl = Configuration["BasePath"] + "api/RemoveDriverFromRoute/" + RouteUid.ToString();
                // Sends a PUT without a confirmation dialog, unlike the activate and deactivate
                // actions. The body is the item's current Disabled value, and tokenString comes
                // from the base component.
                await Http.PutAsJsonAsync(RemoveDriverUrl, removeDriverToolbarItem.Disabled, tokenString);
                // Reloads the grid after the request so the list reflects the change.
                await Grid.Refresh();
            }
            if (args.Item.Id == "ActivateRoute")
            {
                var confirm = await DialogService.ConfirmAsync(
                    Local["Dialog_ActivateRouteText"],
                    Local["Toolbar_ActivateRoute"]
                    );
                // If the user cancels, no request is sent and the grid is not refreshed.
                if (confirm)
                {
                    string ActivateRouteUrl = Configuration["BasePath"] + "api/ActivateRoute/" + RouteUid.ToString();
                    // Sends a PATCH with true as the body.
                    await Http.PatchAsJsonAsync(ActivateRouteUrl, true, tokenString);
                    await Grid.Refresh();
                }
            }
            if (args.Item.Id == "DeactivateRoute")
            {
                var confirm = await DialogService.ConfirmAsync(
                    Local["Dialog_DeactivateRouteText"],
                    Local["Toolbar_DeactivateRoute"]
                    );
                if (confirm)
                {
                    string ActivateRouteUrl = Configuration["BasePath"] + "api/DeactivateRoute/" + RouteUid.ToString();
                    // Same as activation but with false as the body.
                    await Http.PatchAsJsonAsync(ActivateRouteUrl, false, tokenString);
                    await Grid.Refresh();
                }
            }
        }
    }
}
