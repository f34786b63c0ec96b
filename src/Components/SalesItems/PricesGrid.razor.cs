/*
 * Binds a prices grid for one sales item to the grid base class, feeding it the item id and the
 * fetch URL during initialization. It also builds a local list of three price types whose names
 * come from the localizer. BaseComponent.ErrorMessage is cleared at the end of initialization and
 * again after every render.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

using B2BAdmin.ViewModels;
using B2BAdmin.Models;

using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;

using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.SalesItems;

[Authorize]
public partial class PricesGrid : BaseGridComponent<SalesItemPriceModel> 
{        
    Guid _SalesItemId;

    [Parameter]
    public Guid SalesItemId { get => _SalesItemId; 
        // The setter only stores the value and writes a console trace; it triggers no reload.
        set {
            _SalesItemId = value;
            Console.WriteLine("Ab3");
        }
    }

    [Parameter]
    public string ApiCurrenciesUrl { get; set; }
    [Parameter]
    public string ApiPriceGroupsUrl { get; set; }
    [Parameter]
    public string ApiGetUrl { get; set; }

    [Inject] private HttpClient Http { get; set; }
    [Inject] private IStringLocalizer<Admin> Local { get; set; }
    [Inject] IConfiguration Configuration { get; set; }

    /// <summary>
    /// Filled once in OnInitializedAsync with ids 1, 2 and 4; the ids skip 3, so look entries up by
    /// id, not position.
    /// </summary>
    List<PriceTypeShortModel> priceTypes = new List<PriceTypeShortModel>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Read only here, and OnInitializedAsync runs once per instance, so a later SalesItemId
        // change leaves HeaderData unchanged.
        HeaderData.Add("SalesItemId", SalesItemId.ToString()); 
        ApiUrl = ApiGetUrl;
        Console.WriteLine($"Ab1{SalesItemId}");
        

        priceTypes.Add(new PriceTypeShortModel { id = 1, name = Local["SalesItemDetails_Price_FullPrice"] });
        priceTypes.Add(new PriceTypeShortModel { id = 2, name = Local["SalesItemDetails_Price_SellingPrice"] });
        priceTypes.Add(new PriceTypeShortModel { id = 4, name = Local["SalesItemDetails_Price_PromotionalPrice"] });

        BaseComponent.ErrorMessage = "";
    }

    protected override void OnAfterRender(bool firstRender)

    {
        base.OnAfterRender(firstRender);
        // Runs on every render, not just the first.
        BaseComponent.ErrorMessage = "";
    }

    internal class PriceTypeShortModel
    {
        public int id { get; set; }
        public string name { get; set; }
    }


}
