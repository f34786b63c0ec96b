/*
 * On initialization, logs to the console and sends the user to the login route with the app's base
 * URI as the return address; it renders nothing itself.
 */
using System;
using System.Net.Http.Json;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;

namespace B2BAdmin50.Shared;

[Authorize]
public class RedirectToLogin : ComponentBase
{
    [Inject] NavigationManager Navigation { get; set; }
    [Inject] IStringLocalizer<Admin> Local { get; set; }
    [Inject] IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree( Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder )
    {
    }

    protected override async Task OnInitializedAsync()
    {
        Console.WriteLine("REDIRECT TO LOGIN");
        // returnUrl is always the base URI, not the current page, so after login the user lands on
        // the app root.
        string Url = string.Format("authentication/login?returnUrl={0}",Navigation.BaseUri);
        Console.WriteLine(Url);
        Navigation.NavigateTo(Url);
        }
}
