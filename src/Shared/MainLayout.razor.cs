/*
 * Lays out each page that uses it: a fixed-top nav holding Header, a side menu holding NavMenu,
 * the routed Body inside one full-width column, an overlay div and a footer ending with the
 * current year. After each render it calls the JavaScript function window.tooltipadd through
 * IJSRuntime. The layout keeps no state of its own, so every render rebuilds the same frame around
 * whatever Body holds.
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
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;

namespace B2BAdmin50.Shared;

[Authorize]
public class MainLayout : LayoutComponentBase
{
    [CascadingParameter]
    protected Task<AuthenticationState> AuthStat { get; set; }

    [Inject] private IJSRuntime js { get; set; }

    [Inject] private LocalState localState { get; set; }
    [Inject] SignOutSessionStateManager SignOutManager { get; set; }
    [Inject] NavigationManager Navigation { get; set; }
    [Inject] IStringLocalizer<Admin> Local { get; set; }
    [Inject] IConfiguration Configuration { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Placed once at the top of the layout so dialogs opened through Syncfusion's dialog
        // service have a host on every page using this layout.
        __builder.OpenComponent<SfDialogProvider>(0);
        __builder.CloseComponent();
        __builder.AddMarkupContent(1, "\n\n\n");

        __builder.OpenElement(2, "nav");
        __builder.AddAttribute(3, "class", "header-navbar main-header-navbar navbar-expand-lg navbar navbar-with-menu fixed-top");
        __builder.OpenComponent<Header>(4);
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(5, "\n\n\n");

        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "data-scroll-to-active", "true");
        __builder.AddAttribute(8, "class", "main-menu menu-fixed menu-light menu-accordion menu-shadow");
        __builder.OpenComponent<NavMenu>(9);
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\n\n\n");

        __builder.OpenElement(11, "div");
        __builder.AddAttribute(12, "class", "app-content content");
        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "class", "content-wrapper");
        __builder.OpenElement(15, "div");
        __builder.AddAttribute(16, "class", "content-body");
        __builder.OpenElement(17, "div");
        __builder.AddAttribute(18, "class", "row");
        __builder.OpenElement(19, "div");
        __builder.AddAttribute(20, "class", "col-12");
        // Body is the routed page's content; it sits five elements deep, and the five CloseElement
        // calls that follow close them innermost first.
        __builder.AddContent(21, Body);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(22, "\n\n\n<div class=\"sidenav-overlay\"></div>\n\n");

        __builder.OpenElement(23, "footer");
        __builder.AddAttribute(24, "class", "footer footer-static footer-light");
        __builder.OpenElement(25, "p");
        __builder.AddAttribute(26, "class", "clearfix mb-0");
        __builder.OpenElement(27, "span");
        __builder.AddAttribute(28, "class", "float-left d-inline-block");
        __builder.AddContent(29, "BraneTro doo | Copyright 2018-");
        __builder.AddContent(30, DateTime.Now.Year.ToString());
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, because firstRender is not checked; if
        // window.tooltipadd is missing or throws, the call fails with a JSException.
        await js.InvokeVoidAsync("window.tooltipadd");
    }

}
