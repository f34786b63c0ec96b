/*
 * Code-behind for an authorized demo report page. It holds two in-memory ID/text lists, a date
 * range defaulting to recent days and a flag that shows or hides the report. On initialization it
 * sets a single localized breadcrumb with an empty URI.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;

namespace B2BAdmin50.Pages.Reports.Demo;

[Authorize]
[Route("/analitic/demo/demo3")]
public partial class Demo3 : BaseComponent
{
    [Inject] 
    private IStringLocalizer<Localization.Admin> Local { get; set; }
    [Inject]
    private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Both defaults use local time when the component is created, so From falls four days before
    /// To; either may be null.
    /// </summary>
    public DateTime? DateValueFrom { get; set; } = DateTime.Now.AddDays(-5);
    public DateTime? DateValueTo { get; set; } = DateTime.Now.AddDays(-1);

	private List<Games> LocalData = new List<Games> {
		new Games() { ID= "1", Text= "John Wick"},
		new Games() { ID= "2", Text= "Viggo Tarasov"},
		new Games() { ID= "3", Text= "Iosef Tarasov"},
		new Games() { ID= "4", Text= "Gianna D'Antonio"},
		new Games() { ID= "5", Text= "Bowery King" }
    };
	/// <summary>
	/// Holds its own list and item objects with the same entries as LocalData, so editing one list
	/// leaves the other unchanged.
	/// </summary>
	private List<Games> LocalData1 = new List<Games> {
		new Games() { ID= "1", Text= "John Wick"},
		new Games() { ID= "2", Text= "Viggo Tarasov"},
		new Games() { ID= "3", Text= "Iosef Tarasov"},
		new Games() { ID= "4", Text= "Gianna D'Antonio"},
		new Games() { ID= "5", Text= "Bowery King" }
    };
    public bool ShowReport { get;set; } = true;
    private void Show()
    {
        // ShowReport starts true, so the first call hides the report and the second shows it
        // again.
        ShowReport=!ShowReport;
    }
    
	public class Games
	{
        public string ID { get; set; }
        public string Text { get; set; }
	}
	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		// This runs after the base initialization is awaited, so the breadcrumb path is set once
		// base setup has finished.
		BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
		{
			new ()
			{
				Name = Local["Breadcrumb_BySalesperson"],
				Uri = ""
			}
		});
	}
}
