using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.DropDowns;
using B2BAdmin50.Components;
using Syncfusion.Blazor.Popups;
using B2BAdmin50.ViewModels;
using Blazored.LocalStorage;
using B2BAdmin50.Models;
using Microsoft.PowerBI;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using static B2BAdmin50.Pages.Management.Roles.RolesList;

namespace B2BAdmin50.Pages.Reports.Demo
{
    public partial class Demo1 : BaseComponent
    {
        void Show()
        {
            // Flips the flag on each call. The report starts out shown.
            ShowReport = !ShowReport;
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Replaces the breadcrumb path with this single page, and runs after the base
            // initialization has finished.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
            {
                new BreadcrumbPages(){Name=Local["Breadcrumb_VisitScenariosOverview"], Uri=""},
            });
        }

        #region Injection

        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        #endregion

        /// <summary>
        /// Both defaults are read once, when the component is created, from local time including
        /// the time of day, so the range spans four days, for example from the 10th to the 14th
        /// when the page opens on the 15th.
        /// </summary>
        public DateTime? DateValueFrom { get; set; } = DateTime.Now.AddDays(-5);
        public DateTime? DateValueTo { get; set; } = DateTime.Now.AddDays(-1);

        private List<Games> LocalData = new List<Games>() {
            new Games(){ ID= "1", Text="John Wick"},
            new Games(){ ID= "2", Text="Viggo Tarasov"},
            new Games(){ ID= "3", Text="Iosef Tarasov"},
            new Games(){ ID= "4", Text="Gianna D'Antonio"},
            new Games(){ ID= "5", Text="Bowery King"},
        };

        /// <summary>
        /// The IDs restart at "1", so they overlap the IDs in LocalData. Several Text values keep a
        /// trailing space.
        /// </summary>
        private List<Games> LocalData1 = new List<Games>() {
            new Games(){ ID= "1", Text="SAMPLE SUPERSTORE 05"},
            new Games(){ ID= "2", Text="EXAMPLE FOODS-NORTH"},
            new Games(){ ID= "3", Text="CONTOSO"},
            new Games(){ ID= "4", Text="FABRIKAM TRADE LTD. "},
            new Games(){ ID= "5", Text="Demo Electric Supply"},
            new Games(){ ID= "6", Text="CONTOSO-EAST BRANCH "},
            new Games(){ ID= "7", Text="EXAMPLE REPAIR AND TRADE SHOP"},
            new Games(){ ID= "8", Text="PLACEHOLDER HARDWARE-MAIN STREET"},
            new Games(){ ID= "9", Text="NORTHWIND MARKET LTD. "},
            new Games(){ ID= "10", Text="Tailspin Grocery Ltd."},
        };

        /// <summary>
        /// Holds the ID and text pairs used as the data source for the drop-downs.
        /// </summary>
        public class Games
        {
            public string ID { get; set; }

            public string Text { get; set; }
        }

        public bool ShowReport { get; set; } = true;
    }
}
