/*
 * Authorized Blazor page at /ERP/Calculus/Config that shows InterfaceConfigModel records in a grid
 * built on BaseGridComponent. On initialization it runs the base setup first, then sets a
 * one-entry breadcrumb and the API address. Its toolbar handler exports the grid to Excel.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using B2BAdmin.Models;
using B2BAdmin50.Components;
using B2BAdmin.ViewModels;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Forms;
using static B2BAdmin50.Components.BaseGridComponent<B2BAdmin.ViewModels.InterfaceConfigModel>;
using B2BAdmin50.Models;
using Syncfusion.Blazor.Data;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.DropDowns;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Microsoft.JSInterop;

namespace B2BAdmin50.Pages.ErpCalulus
{
    [Authorize]
    [Microsoft.AspNetCore.Components.Route("/ERP/Calculus/Config")]
    public partial class Config : BaseGridComponent<InterfaceConfigModel>
    {
        private SfDialog Dialog;
        [Parameter]
        public int idType { get; set; }
        public SfDataManager dm { get; set; }
        private SfGrid<InterfaceConfigModel> ConfigGrid;
        private bool isVisible { get; set; }
        private bool DeleteConfirm { get; set; }
        /// <summary>
        /// Acts only when the clicked item's Id is exactly "Grid_excelexport"; clicks on any other
        /// toolbar item do nothing here.
        /// </summary>
        public void ToolbarClick(ClickEventArgs args)
        {
            if (args.Item.Id == "Grid_excelexport")
            {
                this.ConfigGrid.ExcelExport();
            }
        }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            BreadcrumbService.SetBreadcrumbPath(
               new List<BreadcrumbPages>() { new BreadcrumbPages { Name = "InterfaceConfig", Uri = $"/ERP/Calculus/Config" } });
            // BasePath is joined with no separator, so it must end with a slash: for example,
            // "/b2b/" gives "/b2b/api/InterfaceConfig", while "/b2b" would give
            // "/b2bapi/InterfaceConfig".
            ApiUrl = Configuration["BasePath"] + "api/InterfaceConfig";

        }
        [Inject]
        private HttpClient? Http { get; set; }
        [Inject]
        private LocalState localState { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
