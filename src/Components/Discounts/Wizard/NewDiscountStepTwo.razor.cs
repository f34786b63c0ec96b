/*
 * Runs the second step of the discount-creation wizard, where a client picker is shown only when
 * the usage type is selected clients. On initialization it subscribes to the model's property
 * notifications, sets the inline style string for the client section, builds the client API
 * address from configuration and lets the wizard continue. The autocomplete change handler stores
 * the chosen item, and the add handler appends it to the model's client list unless an entry with
 * the same uid is already there.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using System.Collections.Generic;
using System.Linq;
using B2BAdmin.Models;
using System.ComponentModel;
using B2BAdmin50.Shared;

namespace B2BAdmin50.Components.Discounts.Wizard
{
    [Authorize]
    public partial class NewDiscountStepTwo
    {
        [CascadingParameter] protected internal global::B2BAdmin50.Components.Wizard wizard { get; set; }
        [Parameter] public CreateDiscountWizardModel Model { get; set; }

        private string ShowHideCustomers = "";

        /// <summary>
        /// Asks the data source for only uid and name, at most six rows, plus a total count.
        /// </summary>
        public Query RemoteDataQuery = new Query().Select(new List<string>() { "uid", "name" }).Take(6).RequiresCount();

         private string uriGetClients = "";



        protected override void OnInitialized()
        {
            // Keeps the style string in step when the usage type changes after the step has
            // loaded.
            Model.PropertyChanged += ViewModelPropertyChanged;
            ShowHideCustomers = Model.DiscountUsageTypeId == DiscountUsageType.SelectedClients ? "" : "display:none";

            // BasePath is joined with no separator, so it needs a trailing slash: "/" gives
            // "/api/client".
            uriGetClients = Configuration["BasePath"] + "api/client";
            wizard.CanContinue = true;
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DiscountUsageTypeId")
            {
                OnDiscountUsageTypeChanged();
            }
        }

        public void OnDiscountUsageTypeChanged()
        {
            if (Model.DiscountUsageTypeId == DiscountUsageType.SelectedClients)
            {
                ShowHideCustomers = "";
            }
            else
            {
                ShowHideCustomers = "display:none";
            }
        }
        private SfAutoComplete<string, GuidNameModel> autoCompleteClients { get; set; }
        public string AutoVal;
        public int? AutoIndex;
        public GuidNameModel AutoItem;
        private void AddClientClick()
        {
            // The stored item is added only when AutoIndex has a value, and a client whose uid is
            // already listed is skipped.
            if (AutoIndex.HasValue && !Model.AddedClients.Any(x => x.uid == AutoItem.uid))
            {
                Model.AddedClients.Add(AutoItem);
            }
        }

        private void OnClientChange(ChangeEventArgs<string, GuidNameModel> args)
        {
            AutoItem = args.ItemData;
        }

        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

    }
}
