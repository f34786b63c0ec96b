/*
 * Renders a daily GPS report page with a date picker, a salesperson dropdown, a Show button and a
 * map container. On initialization it sets the breadcrumb, loads the salesperson list over HTTP
 * and calls the JavaScript function initMap. Show then fetches the chosen day's route data and
 * client pins for the selected user and hands both to JavaScript map functions. The component
 * keeps the selected date and user in properties that the two-way bound controls update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;

namespace B2BAdmin50.Pages.Reports.Demo
{
	[Authorize]
	[Route("/analitic/dailygps")]
	public class Demo4 : BaseComponent
	{

		/// <summary>
		/// Null until OnInitializedAsync finishes its request, so the dropdown's DataSource is null
		/// before then.
		/// </summary>
		public List<User> Users { get; set; }
		/// <summary>
		/// Guid.Empty means no salesperson is chosen, and Show then does nothing.
		/// </summary>
		public Guid SelectedUserUid { get; set; }

		/// <summary>
		/// Defaults to one day before the local time when the component is created.
		/// </summary>
		public DateTime DateValueFrom { get; set; } = DateTime.Now.AddDays(-1);

		/// <summary>
		/// Sequence numbers must stay constant per call site, because Blazor's diffing matches
		/// frames by them across renders.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "row align-items-center row-gap-1 mb-1");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
			builder.OpenComponent<SfDatePicker<DateTime>>(4);
			builder.AddAttribute(5, "Placeholder", "Choose a Date");
			// Value, ValueChanged and ValueExpression together form a two-way binding: each change
			// the picker reports is written back to DateValueFrom.
			builder.AddAttribute(6, "Value", DateValueFrom);
			builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DateValueFrom = value));
			builder.AddAttribute(8, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime>>)(() => DateValueFrom));
			builder.CloseComponent();
			builder.CloseElement();
			builder.AddMarkupContent(9, "\n    ");

			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "col-lg-3 col-md-3 col-sm-4 col-xs-12");
			builder.OpenComponent<SfDropDownList<Guid, User>>(12);
			builder.AddAttribute(13, "Placeholder", (string)Local["SelectSalesperson"]);
			builder.AddAttribute(14, "DataSource", (IEnumerable<User>)Users);
			builder.AddAttribute(15, "Value", SelectedUserUid);
			builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => SelectedUserUid = value));
			builder.AddAttribute(17, "ValueExpression", (System.Linq.Expressions.Expression<Func<Guid>>)(() => SelectedUserUid));
			// Tells the dropdown to use each User's "uid" field as the bound Guid value and "Name"
			// as the displayed text.
			builder.AddAttribute(18, "ChildContent", (RenderFragment)(fieldsBuilder =>
			{
				fieldsBuilder.OpenComponent<DropDownListFieldSettings>(19);
				fieldsBuilder.AddAttribute(20, "Value", "uid");
				fieldsBuilder.AddAttribute(21, "Text", "Name");
				fieldsBuilder.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();
			builder.AddMarkupContent(22, "\n    ");

			builder.OpenElement(23, "div");
			builder.AddAttribute(24, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
			builder.OpenElement(25, "div");
			builder.AddAttribute(26, "class", "btn btn-primary mr-1");
			// The div behaves as a button only through this handler, which runs Show on click.
			builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Show));
			builder.AddContent(28, (string)Local["BTN_SHOW"]);
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
			builder.AddMarkupContent(29, "\n\n\n");

			builder.OpenElement(30, "div");
			builder.AddAttribute(31, "class", "row");
			builder.OpenElement(32, "div");
			builder.AddAttribute(33, "class", "col-12");
			builder.OpenElement(34, "div");
			builder.AddAttribute(35, "class", "card");
			builder.OpenElement(36, "div");
			builder.AddAttribute(37, "class", "card-header");
			builder.OpenElement(38, "h4");
			builder.AddAttribute(39, "class", "card-title");
			builder.AddContent(40, (string)Local["Breadcrumb_SalespersonsDailyReport"]);
			builder.CloseElement();
			builder.AddMarkupContent(41, "\n                ");
			builder.OpenElement(42, "p");
			builder.AddAttribute(43, "class", "card-text");
			builder.AddContent(44, (string)Local[""]);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(45, "\n            ");
			// The element with id "map" is the container the JavaScript map functions draw into.
			builder.AddMarkupContent(46, "<div class=\"card-content\"><div class=\"card-body card-dashboard\"><p class=\"card-text\"></p>\n                    <div class=\"row\"><div class=\"col-12\"><div class=\"animated fadeIn delay-1s\" id=\"map\" style=\"width: 100%; height: 60vh; margin-bottom: 12px\"></div></div></div></div></div>");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Sends two requests that share the same path suffix: the date formatted as
		/// year-month-day, then the user Guid.
		/// </summary>
		protected async Task Show()
		{
			Console.WriteLine(SelectedUserUid);
			if (SelectedUserUid != Guid.Empty)
			{
				// The route data is typed as List<object> and passed to JavaScript without
				// inspection.
				var result = await http.GetFromJsonAsync<List<object>>(Configuration["BasePath"] + $"api/GetDailyGPSReport/{DateValueFrom:yyyy-MM-dd}/{SelectedUserUid}", tokenString);

				// The cast makes interop synchronous and throws InvalidCastException on a runtime
				// that does not implement IJSInProcessRuntime.
				IJSInProcessRuntime js = (IJSInProcessRuntime)JSRuntime;
				js.InvokeVoid("AddMapLayers", new object[] { result });

				var clientPins = await http.GetFromJsonAsync<List<ClientLocation>>(Configuration["BasePath"] + $"api/GetDailyClientPins/{DateValueFrom:yyyy-MM-dd}/{SelectedUserUid}", tokenString);

				Console.WriteLine(JsonConvert.SerializeObject(clientPins));
				// AddClientPins is skipped when the response is null or an empty list.
				if (clientPins != null && clientPins.Any())
				{
					js.InvokeVoid("AddClientPins", new object[] { clientPins });
				}
			}

		}

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
			// Registers this page as the only breadcrumb entry, with a Uri that matches the route
			// attribute.
			BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages> {
				new BreadcrumbPages(){Name=Local["Breadcrumb_SalespersonsDailyReport"],Uri="/analitic/dailygps"}
			});
			Users = await http.GetFromJsonAsync<List<User>>(Configuration["BasePath"] + "api/report/GetSellermans", tokenString);

			IJSInProcessRuntime js = (IJSInProcessRuntime)JSRuntime;
			// Map setup runs after the user list has loaded.
			js.InvokeVoid("initMap");

			// Requests a re-render so the dropdown shows the Users that arrived after the first
			// render.
			StateHasChanged();
		}

		[Inject]
		IJSRuntime JSRuntime { get; set; }
		[Inject]
		private HttpClient http { get; set; }

		[Inject]
		private IStringLocalizer<Localization.Admin> Local { get; set; }
		[Inject]
		private IConfiguration Configuration { get; set; }
	}
}
