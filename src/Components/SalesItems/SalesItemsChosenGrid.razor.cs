/*
 * Grid component that shows the parent's chosen sales items with null entries dropped, and points
 * its base grid at the sales item API under the configured base path.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace B2BAdmin50.Components.SalesItems
{
    [Authorize]
    public partial class SalesItemsChosenGrid : BaseGridComponent<SalesItemModel>
    {
        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Parameter]
        public List<SalesItemModel> selectedSalesItems { get; set; }

        public List<SalesItemModel> filteredSalesItems = new();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // A null parameter makes this null, replacing the empty list set at declaration.
            filteredSalesItems = selectedSalesItems?.Where(item => item != null).ToList();
            // Joined as is, so BasePath needs a trailing slash: "/app/" gives
            // "/app/api/salesitem".
            ApiUrl = Configuration["BasePath"] + "api/salesitem";
        }
    }
}
