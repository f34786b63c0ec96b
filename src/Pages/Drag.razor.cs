/*
 * Declares an authorized page at /Drag that only receives a localizer and configuration by
 * injection and renders nothing of its own.
 */
using B2BAdmin50.Models;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;


namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/Drag")]
    public class Drag : ComponentBase
    {
        #region INJECT
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        #endregion
    }
}
