/*
 * Grid of a client's ClientDirrection records, built on BaseGridComponent. On initialization it
 * builds a two-item localized list of address types (billing and shipping). Each time parameters
 * are set, it stores the client's Guid in HeaderData and points ApiUrl at ApiGetUrl.
 */
using B2BAdmin.Models;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Lists;
using System.ComponentModel.Design;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public partial class ClientDirrectionsGrid : BaseGridComponent<ClientDirrection>
    {

        // Başlıq
        [Inject] IStringLocalizer<Admin> Local { get; set; }

        // Settings
        [Inject] IConfiguration Configuration { get; set; }

        // Kişi Kimliği
        [Parameter]
        public Guid ClientId { get; set; }

        [Parameter]
        public string ApiAddUrl { get; set; }
        [Parameter]
        public string ApiGetUrl { get; set; }
        
        EditForm editForm { get; set; }

        /// <summary>
        /// Options for choosing an address type: TypeId "0" is billing and "1" is shipping, with
        /// display names taken from the localizer.
        /// </summary>
        List<AdrsType> dropdownData;

        protected override async Task OnInitializedAsync()
        {
            dropdownData = new List<AdrsType>(){
               new AdrsType(){TypeId = "0", TypeName=Local["DOCUMENT_TYPE_BILLING_ADDRESS"]},
               new AdrsType(){TypeId = "1", TypeName=Local["DOCUMENT_TYPE_SHIPPING_ADDRESS"]}

            };
            


            await base.OnInitializedAsync();
        }


        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // The Guid is stored as a string and replaced whenever ClientId changes.
            HeaderData["ClientId"] = ClientId.ToString();
                        
            // The grid's shared ApiUrl is reassigned from ApiGetUrl on every parameter update.
            ApiUrl = ApiGetUrl;

        }

        /// <summary>
        /// Id and display-name pair that fills the dropdown list.
        /// </summary>
        internal class AdrsType

        {
            public string TypeId { get; set; }

            public string TypeName { get; set; }
        }
    }
}
