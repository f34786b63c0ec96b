/*
 * Declares global usings so every file sees the Blazor, authorization, localization,
 * configuration, data-annotation and LINQ namespaces, plus an Authorization alias. The partial
 * _Imports component is marked Authorize and injects the Admin localizer and the configuration,
 * like the pages that share this pattern.
 */
global using Authorization = Microsoft.AspNetCore.Authorization;
global using System.Net.Http;
global using Microsoft.AspNetCore.Authorization;
global using Microsoft.AspNetCore.Components.Authorization;
global using Microsoft.AspNetCore.Components.Forms;
global using Microsoft.AspNetCore.Components.Routing;
global using Microsoft.AspNetCore.Components.Web;
global using Microsoft.AspNetCore.Components.Web.Virtualization;
global using Microsoft.AspNetCore.Components.WebAssembly.Http;
global using Microsoft.JSInterop;
global using B2BAdmin50;
global using B2BAdmin50.Shared;
global using System.ComponentModel.DataAnnotations;
global using System.Reflection;
global using Microsoft.Extensions.Localization;
global using B2BAdmin50.Localization;
global using System.Linq;
global using Microsoft.AspNetCore.Authorization;
global using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components;

namespace B2BAdmin50;

[Authorize]
public partial class _Imports : ComponentBase
{
    [Inject]
    private IStringLocalizer<Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }
}
