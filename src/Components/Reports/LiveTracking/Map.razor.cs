/*
 * Shows a map of sales people and can narrow it to one of them. On initialization the map is
 * created through the initMap JavaScript function. RenderUsers then fetches the user list from the
 * report API and passes it to the ReadMarkerts function. SetUserUid stores the selection and
 * repeats the fetch, so the list and the filter are applied anew each time.
 */
using System;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.DropDowns;
using Blazored.LocalStorage;

using Microsoft.Extensions.Localization;

using System.Security.Claims;
using System.Threading.Tasks;

using Microsoft.JSInterop;

using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;


using System.Collections.Generic;
using System.Net.Http.Json;
using System.ComponentModel.DataAnnotations;

using System.Linq;
using Microsoft.AspNetCore.Authorization;
using B2BAdmin.Models;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.Reports.LiveTracking
{
    [Authorize]
    public class Map : BaseComponent
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private HttpClient http { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Null means no filter, and every fetched user is passed to the map.
        /// </summary>
        public Guid? SelectedUserUid { get; set; } = null;

        public List<User> Users { get; set; }

        public async Task SetUserUid(Guid? UserId)
        {
            // The selection is stored before the fetch because RenderUsers reads it when
            // filtering.
            SelectedUserUid = UserId;
            await RenderUsers();
            StateHasChanged();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // RenderMap runs before RenderUsers so that initMap has been called before markers are
            // sent.
            RenderMap();
            await RenderUsers();
        }

        /// <summary>
        /// The cast to IJSInProcessRuntime makes the call synchronous. It works only where
        /// JavaScript runs in the same process, as in Blazor WebAssembly.
        /// </summary>
        public void RenderMap()
        {
            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("initMap");
        }

        public async Task RenderUsers()
        {
            // The full list is fetched on every call, and filtering happens on the client in the
            // Where clause. With a uid selected, only the matching user reaches ReadMarkerts, or
            // none if that uid is absent. With null, all users do.
            Users = await http.GetFromJsonAsync<List<B2BAdmin.Models.User>>(Configuration["BasePath"] + $"api/report/GetSellermans", tokenString);
            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("ReadMarkerts", Users.Where(ex => ex.uid == SelectedUserUid || SelectedUserUid == null));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders only this empty container with the id map. Its contents are left to
            // the JavaScript functions invoked above.
            builder.AddMarkupContent(0, "<div class=\"animated fadeIn delay-1s\" id=\"map\" style=\"width: 100%; height: 60vh;\"></div>");
        }
    }
}
