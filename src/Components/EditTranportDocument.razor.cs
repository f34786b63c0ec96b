/*
 * Edit component for a transport document that, on initialization, loads delivery companies and
 * then drivers from the configured API, passing tokenString to each request. Loading companies
 * also records the uid of the first company flagged internal and fills in a default delivery
 * company when the document has none. The delivery-company dropdown handler compares the chosen
 * company with that stored uid to set isInternal, then re-renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using B2BAdmin.ViewModels;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Calendars;
using System.Net.Http;
using System.Net.Http.Json;
using Syncfusion.Blazor.RichTextEditor;
using Blazored.LocalStorage;
using System.ComponentModel.DataAnnotations;
using B2BAdmin.Models;
using Microsoft.JSInterop;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class EditTranportDocument
    {
        [Parameter]
        public TransportDocumentModel TransportDocument { get; set; }
        [Parameter]
        public string tokenString { get; set; }        
        [Parameter]
        public bool editable { get; set; } = true;
        /// <summary>
        /// Set only by the dropdown change handler; stays false until a company is chosen.
        /// </summary>
        public bool isInternal = false;
        List<DeliveryCompany> deliveryCompanies = new List<DeliveryCompany>();
        List<KeyValueModel> drivers = new List<KeyValueModel>();

        [Inject] HttpClient http { get; set; }
        [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        /// <summary>
        /// Guid.Empty when no company is flagged internal.
        /// </summary>
        Guid InternalDeliveryCompanyUid { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Companies load before drivers because the awaits run in sequence.
            await GetDeliveryCompany();
            await GetDrivers();
        }
        async Task ValueChangeHandlerDeliveryCompany(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, DeliveryCompany> args)
        {
            // With no internal company, the stored uid is Guid.Empty, so only a company whose uid
            // is Guid.Empty would match.
            if(args.ItemData.uid == InternalDeliveryCompanyUid) { isInternal = true; }
            else { isInternal = false; }
            StateHasChanged();
        }

        async Task GetDeliveryCompany()
        {
            var apiUrl = Configuration["BasePath"] + "api/GetDeliveryCompany";
            deliveryCompanies = await http.GetFromJsonAsync<List<DeliveryCompany>>(apiUrl, tokenString);
            // For companies [A(false), B(true), C(true)], this yields B's uid.
            InternalDeliveryCompanyUid = deliveryCompanies.Where(x => x.isInternal).Select(x => x.uid).FirstOrDefault();
            // An existing selection is kept; only a null value is replaced.
            if (!TransportDocument.DeliveryCompanyUid.HasValue)
            {
                // On an empty list this assigns Guid.Empty, so HasValue becomes true.
                TransportDocument.DeliveryCompanyUid = deliveryCompanies.Select(ex => ex.uid).FirstOrDefault();
            }
        }
        async Task GetDrivers()
        {
            var apiUrl = Configuration["BasePath"] + "api/GetDrivers";
            drivers = await http.GetFromJsonAsync<List<KeyValueModel>>(apiUrl, tokenString);
        }
    }
}
