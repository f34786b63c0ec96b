/*
 * Renders a report dashboard by hand in BuildRenderTree: a filter row with two date pickers and a
 * toggle button, a report section made mostly of literal HTML and SVG markup with fixed figures,
 * and a page-wide style block. OnInitializedAsync lets the base class initialize and then sets a
 * one-entry breadcrumb. The only state that changes afterwards is ShowReport. The button calls
 * Show through an EventCallback bound to this component, so Blazor re-renders it and the report
 * row's hidden attribute follows the new value. No figure in the markup reads DateValueFrom or
 * DateValueTo.
 */
#pragma warning disable 1591

namespace B2BAdmin50.Pages.Reports.Demo
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.Extensions.Localization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Microsoft.AspNetCore.SignalR.Client;
    using System.Text.Json.Serialization;
    using Newtonsoft.Json;
    using Blazored.SessionStorage;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.Spinner;
    using Syncfusion.Blazor.RichTextEditor;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Notifications;
    using Syncfusion.Blazor.Charts;
    using Syncfusion.Blazor.Calendars;
    using System.Security.Claims;

    using B2BAdmin50.Models;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Inputs;


    /// <summary>
    /// Authorize with no policy admits only a user who passes the default authorization policy.
    /// Route makes the class a routable page at this path because the router reads the attribute
    /// from the component type, even though the UI is built in code rather than in a template.
    /// </summary>
    [Authorize]
    [Route("/analitic/demo/demo2")]
    public class Demo2 : B2BAdmin50.Components.BaseComponent
    {
        /// <summary>
        /// Gives the breadcrumb label in OnInitializedAsync and the button caption and card title
        /// in BuildRenderTree. The last two are looked up again on every render.
        /// </summary>
        [Inject]
        private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Start of the range shown in the first picker. It is set once, when the component
        /// instance is created, to five days before that moment, with the time of day kept. For
        /// example, an instance created at 14:30 holds 14:30 five days earlier, not midnight. It is
        /// nullable to match the picker's DateTime? type.
        /// </summary>
        private DateTime? DateValueFrom { get; set; } = DateTime.Now.AddDays(-5);
        /// <summary>
        /// End of the range, set the same way to one day back. The default span between the two
        /// pickers is therefore exactly four days (−5 to −1), both at the same creation-time clock
        /// reading.
        /// </summary>
        private DateTime? DateValueTo { get; set; } = DateTime.Now.AddDays(-1);

        /// <summary>
        /// Drives the report row's hidden attribute: true hides the row and false shows it. Because
        /// it starts at true, the report section is hidden on first render and appears only after
        /// the first click.
        /// </summary>
        public bool ShowReport { get; set; } = true;

        /// <summary>
        /// Click handler for the filter-row button. Each call flips the flag, so clicks alternate:
        /// the first turns true into false and shows the report, and the next turns it back and
        /// hides it. It does not call StateHasChanged itself; the re-render comes from the
        /// EventCallback that wraps it.
        /// </summary>
        private void Show()
        {
            ShowReport = !ShowReport;
        }

        /// <summary>
        /// Runs when the component instance is first initialized, not on later renders. So the
        /// breadcrumb set here stays as it is while the button toggles the report.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Awaited first so that any initialization in the base component finishes before this
            // page sets the breadcrumb. BreadcrumbService is not declared in this class, so it is
            // inherited.
            await base.OnInitializedAsync();

            // A new list with a single entry for this page is built on each initialization and
            // handed to BreadcrumbService.
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
            {
                new BreadcrumbPages()
                {
                    // The label is looked up under the key exactly as written, once at
                    // initialization, so it is not refreshed on later renders.
                    Name = Local["t"],
                    Uri = "",
                },
            });
        }

        /// <summary>
        /// Builds the whole UI on every render. Each Open/Add call carries a fixed sequence number
        /// that the diff uses to match frames between renders, so a number must stay tied to its
        /// source position and be unique. Here they run 0 to 83 in source order. Close calls take
        /// no number and must mirror the opens exactly, or the frame tree becomes unbalanced. A new
        /// frame can take any unused number, and keeping them ascending keeps diffing efficient.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Filter row: date range and show button
            builder.OpenElement(0, "div");
            // This row stays visible whatever ShowReport holds; only the report row opened later
            // carries hidden.
            builder.AddAttribute(1, "class", "row align-items-center row-gap-1");

            // Responsive column that is 1/3, 1/4 and 1/6 of the row at the sm, md and lg
            // breakpoints (4, 3 and 2 of 12). The three filter columns therefore fill half the row
            // on large screens.
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
            // Only the Value parameter is set, passed one way from DateValueFrom each time the
            // tree is built.
            builder.OpenComponent<SfDatePicker<DateTime?>>(4);
            builder.AddAttribute(5, "Value", DateValueFrom);
            // The placeholder shows only when Value is null. DateValueFrom starts non-null, and
            // nothing in this component sets it to null.
            builder.AddAttribute(6, "Placeholder", "Choose a Date");
            builder.CloseComponent();
            builder.CloseElement();
            // Whitespace text node between the first and second columns, kept as its own frame
            // with sequence 7.
            builder.AddMarkupContent(7, "\n    ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
            // Mirrors the first picker with DateValueTo. Its separate sequence numbers (10 to 12)
            // keep the two picker frames distinct for diffing even though their attributes are
            // shaped alike.
            builder.OpenComponent<SfDatePicker<DateTime?>>(10);
            builder.AddAttribute(11, "Value", DateValueTo);
            builder.AddAttribute(12, "Placeholder", "Choose a Date");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\n    ");

            // Third column with the same widths, so at the sm breakpoint the three columns fill
            // the row exactly (3 × 4 = 12).
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
            // A div styled as a button rather than a button element. The click still reaches Show
            // because Blazor attaches an onclick handler to any element.
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "btn btn-primary mr-1");
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after Show returns, and that re-render applies the new hidden value. The
            // MouseEventArgs type argument matches onclick's event data even though Show takes no
            // parameter.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Show));
            // The caption is localized on each render, and .Value takes the plain string out of
            // the LocalizedString.
            builder.AddContent(19, Local["BTN_SHOW"].Value);
            builder.CloseElement();
            // Closes the button div and then its column, in reverse order of opening.
            builder.CloseElement();

            // Closes the filter row opened with sequence 0, leaving the frame tree balanced before
            // the report section starts.
            builder.CloseElement();
            // Blank text node between the filter row and the report row. It lies outside both, so
            // it renders even while the report row is hidden.
            builder.AddMarkupContent(20, "\n\n\n");

            // Report
            builder.OpenElement(21, "div");
            // Report row that wraps the pie chart, the two summary columns and the campaign card,
            // all of which hide together.
            builder.AddAttribute(22, "class", "row");
            // Blazor renders a bool attribute set to true as the bare hidden attribute and leaves
            // it out when false. So ShowReport = true hides the whole row and false shows it. The
            // style block emitted at the end sits outside this row and applies either way.
            builder.AddAttribute(23, "hidden", ShowReport);
            // Half-width card holding a pre-drawn SVG pie chart whose slices, legend and labels
            // are fixed coordinates and text, so changing a figure means editing the path geometry
            // too. The label figures fit together: 149 + 53 = 202, and 53 / 202 ≈ 26.24%, with
            // 73.76% for the other slice. These match the total and percentage in the next
            // column's cards. The SVG labels use comma decimals while those cards use dots.
            builder.AddMarkupContent(24, "<div class=\"col-12 col-sm-12 col-lg-6 \"><div class=\"card mt-2\"><div class=\"card-content\"><div class=\"card-body\"><div id=\"chartVisits\" class=\"chart-top k-chart\" data-role=\"chart\" style=\"position: relative; height: 350px;\"><svg style=\"width: 100%; height: 100%; position: relative; overflow: hidden; left: -200px; top: -0.109375px;\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" version=\"1.1\"><defs></defs><g><path d=\"M0 0 L 1111 0 1111 400 0 400Z\" stroke=\"none\" fill=\"none\"></path><path d=\"M0 0 L 0 0 0 0 0 0Z\" stroke=\"none\" fill=\"#fff\" fill-opacity=\"0\"></path><g><g></g></g><g><g><text style=\"font:16px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"490.5\" y=\"29\" stroke=\"none\" fill=\"#8e8e8e\" fill-opacity=\"1\">Realizacija poseta</text></g></g><g></g><g><g><g transform=\"matrix(1,0,0,1,460,371)\"><path d=\"M0 5.5 L 15 5.5 15 8.5 0 8.5Z\" stroke=\"#F44336\" stroke-width=\"0\" fill=\"#F44336\"></path><g><text style=\"font:12px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"21\" y=\"11\" stroke=\"none\" fill=\"#232323\" fill-opacity=\"1\">Nerealizovane</text></g><path style=\"cursor:pointer;\" d=\"M0 0 L 98 0 98 14 0 14Z\" stroke=\"none\" fill=\"#fff\" fill-opacity=\"0\"></path></g><g transform=\"matrix(1,0,0,1,564,371)\"><path d=\"M0 5.5 L 15 5.5 15 8.5 0 8.5Z\" stroke=\"#8BC34A\" stroke-width=\"0\" fill=\"#8BC34A\"></path><g><text style=\"font:12px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"21\" y=\"11\" stroke=\"none\" fill=\"#232323\" fill-opacity=\"1\">Realizovane</text></g><path style=\"cursor:pointer;\" d=\"M0 0 L 87 0 87 14 0 14Z\" stroke=\"none\" fill=\"#fff\" fill-opacity=\"0\"></path></g></g></g><g><g><path d=\"M529.126 318.348 L 527.006 327.7 471.435 327.7\" stroke=\"#939393\" stroke-width=\"2\" fill=\"none\"></path><path d=\"M581.874 85.652 L 589.797 50.7 617.805 50.7\" stroke=\"#939393\" stroke-width=\"2\" fill=\"none\"></path><g><path d=\"M651.889 146.35 C 666.217 171.168 670.43 201.636 663.372 229.411 656.314 257.186 638.068 281.947 613.629 296.914 589.191 311.881 558.843 316.882 530.894 310.546 502.946 304.211 477.72 286.612 462.125 262.57 446.529 238.528 440.744 208.319 446.353 180.216 451.962 152.113 468.9 126.439 492.53 110.226 L 555.5 202Z\" stroke=\"none\" fill=\"#F44336\"></path><path d=\"M651.889 146.35 C 666.217 171.168 670.43 201.636 663.372 229.411 656.314 257.186 638.068 281.947 613.629 296.914 589.191 311.881 558.843 316.882 530.894 310.546 502.946 304.211 477.72 286.612 462.125 262.57 446.529 238.528 440.744 208.319 446.353 180.216 451.962 152.113 468.9 126.439 492.53 110.226 L 555.5 202Z\" stroke=\"#fff\" stroke-width=\"1\" stroke-opacity=\"0.2\" fill=\"#fff\" fill-opacity=\"0.2\" style=\"display: none;\"></path></g><g><path d=\"M492.53 110.226 C 509.341 98.691 529.373 91.906 549.733 90.85 570.092 89.793 590.719 94.469 608.633 104.201 626.547 113.934 641.695 128.694 651.889 146.35 L 555.5 202Z\" stroke=\"none\" fill=\"#8BC34A\"></path></g></g></g><g><path d=\"M375.935 310.7 L 462.935 310.7 462.935 344.7 375.935 344.7Z\" stroke=\"#000\" stroke-width=\"0\" stroke-opacity=\"0.5\" fill=\"none\"></path><text style=\"font:11px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"382.93480570812875\" y=\"325.7\" stroke=\"none\" fill=\"#000\" fill-opacity=\"1\">Nerealizovane:</text><text style=\"font:11px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"386.43480570812875\" y=\"337.7\" stroke=\"none\" fill=\"#000\" fill-opacity=\"1\">73,76% (149)</text></g><g><path d=\"M626.305 33.7 L 704.305 33.7 704.305 67.7 626.305 67.7Z\" stroke=\"#000\" stroke-width=\"0\" stroke-opacity=\"0.5\" fill=\"none\"></path><text style=\"font:11px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"633.3050496052738\" y=\"48.69999999999999\" stroke=\"none\" fill=\"#000\" fill-opacity=\"1\">Realizovane:</text><text style=\"font:11px Arial, Helvetica, sans-serif;white-space:pre;\" x=\"635.3050496052738\" y=\"60.69999999999999\" stroke=\"none\" fill=\"#000\" fill-opacity=\"1\">26,24% (53)</text></g></g></svg></div></div></div></div></div>\n    ");
            // Two stacked cards, each with a literal figure. card-custom-height, defined with
            // !important in the style block at the end, pins every card to 184px so the columns
            // line up. The total here (202) and the percentage (26.24%) match the pie labels in
            // the previous column, so the two must be edited together.
            builder.AddMarkupContent(25, "<div class=\"col-12 col-sm-6 col-lg-3 \"><div class=\"card text-center mt-2 card-custom-height\"><div class=\"card-content\"><div class=\"card-body py-3\"><div class=\"badge-circle badge-circle-lg badge-circle-light-success mx-auto mb-50\"><i class=\"bx bx-briefcase-alt font-medium-5\"></i></div>\n                    <div class=\"text-muted line-ellipsis\">Ukupno poseta u rutingu</div>\n                    <h3 class=\"mb-0\">202</h3></div></div></div>\n\n        <div class=\"card text-center card-custom-height\"><div class=\"card-content\"><div class=\"card-body py-3\"><div class=\"badge-circle badge-circle-lg badge-circle-light-success mx-auto mb-50\"><i class=\"bx bx-briefcase-alt font-medium-5\"></i></div>\n                    <div class=\"text-muted line-ellipsis\">Realizovane posete iz rutinga</div>\n                    <h3 class=\"mb-0\">26.24%</h3></div></div></div></div>\n    ");
            // Third column with the same card layout and fixed height, holding two more literal
            // figures that do not come from component state.
            builder.AddMarkupContent(26, "<div class=\"col-12 col-sm-6 col-lg-3 \"><div class=\"card text-center mt-2 card-custom-height\"><div class=\"card-content\"><div class=\"card-body py-3\"><div class=\"badge-circle badge-circle-lg badge-circle-light-success mx-auto mb-50\"><i class=\"bx bx-briefcase-alt font-medium-5\"></i></div>\n                    <div class=\"text-muted line-ellipsis\">Realizovane posete van rutinga</div>\n                    <h3 class=\"mb-0\">43</h3></div></div></div>\n\n        <div class=\"card text-center card-custom-height\"><div class=\"card-content\"><div class=\"card-body py-3\"><div class=\"badge-circle badge-circle-lg badge-circle-light-success mx-auto mb-50\"><i class=\"bx bx-briefcase-alt font-medium-5\"></i></div>\n                    <div class=\"text-muted line-ellipsis\">Ukupno trebovanja</div>\n                    <h3 class=\"mb-0\">43.26%</h3></div></div></div></div>\n\n    ");

            // Full-width column, so the campaign card starts on its own line below the three
            // report columns.
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col-12");
            // The card's children are the header, the content section with the two statistics and,
            // after that section closes, the per-person table.
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "card marketing-campaigns");

            // Header laid out with flex and justify-content-between; only the title is placed in
            // it.
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "card-header d-flex justify-content-between align-items-center pb-1");
            builder.OpenElement(33, "h4");
            builder.AddAttribute(34, "class", "card-title");
            // The card title is localized on each render and added with AddContent, so it is
            // HTML-encoded, unlike the literal markup strings around it.
            builder.AddContent(35, Local["Breadcrumb_DailyReportReview"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(36, "\n            ");

            // card-content, card-body, row and column are nested here and all closed together
            // after the second statistic.
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "card-content");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "card-body pb-0");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "row");
            // Takes nine of twelve columns from the md breakpoint up and the full width below it.
            // The two statistics inside are inline blocks and sit side by side when they fit.
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "col-md-9 col-12");

            // First statistic: two months back
            builder.OpenElement(45, "div");
            // d-inline-block lets this statistic sit beside the second one instead of stacking
            // above it.
            builder.AddAttribute(46, "class", "d-inline-block");
            builder.OpenElement(47, "div");
            // d-flex places the donut and its text block side by side.
            builder.AddAttribute(48, "class", "d-flex market-statistics-1");
            builder.AddAttribute(49, "style", "position: relative;");
            // Pre-rendered donut chart copied as static SVG. Each slice's data:angle is
            // proportional to its data:value. The values 70, 30 and 40 sum to 140, so 70/140 × 360
            // = 180°, 30/140 × 360 ≈ 77.14° and 40/140 × 360 ≈ 102.86°. Nothing recomputes these
            // paths, so changing a value means redrawing the arcs. Its element ids differ from the
            // second donut's, so both can sit on the page together.
            builder.AddMarkupContent(50, "<div id=\"donut-success-chart\" style=\"min-height: 74.7073px;\"><div id=\"apexchartsc3t3wtub\" class=\"apexcharts-canvas apexchartsc3t3wtub light\" style=\"width: 80px; height: 74.7073px;\"><svg id=\"SvgjsSvg1198\" width=\"80\" height=\"74.70731707317074\" xmlns=\"http://www.w3.org/2000/svg\" version=\"1.1\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:svgjs=\"http://svgjs.com/svgjs\" class=\"apexcharts-svg\" xmlns:data=\"ApexChartsNS\" transform=\"translate(0, 0)\" style=\"background: transparent;\"><g id=\"SvgjsG1200\" class=\"apexcharts-inner apexcharts-graphical\" transform=\"translate(14.5, 15)\"><defs id=\"SvgjsDefs1199\"><clipPath id=\"gridRectMaskc3t3wtub\"><rect id=\"SvgjsRect1201\" width=\"55\" height=\"77\" x=\"-1\" y=\"-1\" rx=\"0\" ry=\"0\" fill=\"#ffffff\" opacity=\"1\" stroke-width=\"0\" stroke=\"none\" stroke-dasharray=\"0\"></rect></clipPath><clipPath id=\"gridRectMarkerMaskc3t3wtub\"><rect id=\"SvgjsRect1202\" width=\"55\" height=\"77\" x=\"-1\" y=\"-1\" rx=\"0\" ry=\"0\" fill=\"#ffffff\" opacity=\"1\" stroke-width=\"0\" stroke=\"none\" stroke-dasharray=\"0\"></rect></clipPath></defs><g id=\"SvgjsG1204\" class=\"apexcharts-pie\" data:innerTranslateX=\"0\" data:innerTranslateY=\"-25\"><g id=\"SvgjsG1205\" transform=\"translate(0, -5) scale(1)\"><circle id=\"SvgjsCircle1206\" r=\"13.897560975609759\" cx=\"26.5\" cy=\"26.5\" fill=\"transparent\"></circle><g id=\"SvgjsG1207\" class=\"apexcharts-slices\"><g id=\"SvgjsG1208\" class=\"apexcharts-series apexcharts-pie-series\" seriesName=\"Installation\" rel=\"1\" data:realIndex=\"0\"><path id=\"SvgjsPath1209\" d=\"M 26.5 6.6463414634146325 A 19.853658536585368 19.853658536585368 0 0 1 26.5 46.35365853658537 L 26.5 40.39756097560976 A 13.897560975609759 13.897560975609759 0 0 0 26.5 12.602439024390241 L 26.5 6.6463414634146325 z\" fill=\"rgba(253,172,65,1)\" fill-opacity=\"1\" stroke=\"#ffffff\" stroke-opacity=\"1\" stroke-linecap=\"butt\" stroke-width=\"2\" stroke-dasharray=\"0\" class=\"apexcharts-pie-area apexcharts-donut-slice-0\" index=\"0\" j=\"0\" data:angle=\"180\" data:startAngle=\"0\" data:strokeWidth=\"2\" data:value=\"70\" data:pathOrig=\"M 26.5 6.6463414634146325 A 19.853658536585368 19.853658536585368 0 0 1 26.5 46.35365853658537 L 26.5 40.39756097560976 A 13.897560975609759 13.897560975609759 0 0 0 26.5 12.602439024390241 L 26.5 6.6463414634146325 z\"></path></g><g id=\"SvgjsG1210\" class=\"apexcharts-series apexcharts-pie-series\" seriesName=\"PagexViews\" rel=\"2\" data:realIndex=\"1\"><path id=\"SvgjsPath1211\" d=\"M 26.5 46.35365853658537 A 19.853658536585368 19.853658536585368 0 0 1 7.144114133755991 30.91785464001074 L 12.950879893629192 29.59249824800752 A 13.897560975609759 13.897560975609759 0 0 0 26.5 40.39756097560976 L 26.5 46.35365853658537 z\" fill=\"rgba(0,207,221,1)\" fill-opacity=\"1\" stroke=\"#ffffff\" stroke-opacity=\"1\" stroke-linecap=\"butt\" stroke-width=\"2\" stroke-dasharray=\"0\" class=\"apexcharts-pie-area apexcharts-donut-slice-1\" index=\"0\" j=\"1\" data:angle=\"77.14285714285711\" data:startAngle=\"180\" data:strokeWidth=\"2\" data:value=\"30\" data:pathOrig=\"M 26.5 46.35365853658537 A 19.853658536585368 19.853658536585368 0 0 1 7.144114133755991 30.91785464001074 L 12.950879893629192 29.59249824800752 A 13.897560975609759 13.897560975609759 0 0 0 26.5 40.39756097560976 L 26.5 46.35365853658537 z\"></path></g><g id=\"SvgjsG1212\" class=\"apexcharts-series apexcharts-pie-series\" seriesName=\"ActivexUsers\" rel=\"3\" data:realIndex=\"2\"><path id=\"SvgjsPath1213\" d=\"M 7.144114133755991 30.91785464001074 A 19.853658536585368 19.853658536585368 0 0 1 26.496534882917288 6.646341765803143 L 26.497574418042102 12.602439236062198 A 13.897560975609759 13.897560975609759 0 0 0 12.950879893629192 29.59249824800752 L 7.144114133755991 30.91785464001074 z\" fill=\"rgba(90,141,238,1)\" fill-opacity=\"1\" stroke=\"#ffffff\" stroke-opacity=\"1\" stroke-linecap=\"butt\" stroke-width=\"2\" stroke-dasharray=\"0\" class=\"apexcharts-pie-area apexcharts-donut-slice-2\" index=\"0\" j=\"2\" data:angle=\"102.85714285714289\" data:startAngle=\"257.1428571428571\" data:strokeWidth=\"2\" data:value=\"40\" data:pathOrig=\"M 7.144114133755991 30.91785464001074 A 19.853658536585368 19.853658536585368 0 0 1 26.496534882917288 6.646341765803143 L 26.497574418042102 12.602439236062198 A 13.897560975609759 13.897560975609759 0 0 0 12.950879893629192 29.59249824800752 L 7.144114133755991 30.91785464001074 z\"></path></g></g></g></g><line id=\"SvgjsLine1214\" x1=\"0\" y1=\"0\" x2=\"53\" y2=\"0\" stroke=\"#b6b6b6\" stroke-dasharray=\"0\" stroke-width=\"1\" class=\"apexcharts-ycrosshairs\"></line><line id=\"SvgjsLine1215\" x1=\"0\" y1=\"0\" x2=\"53\" y2=\"0\" stroke-dasharray=\"0\" stroke-width=\"0\" class=\"apexcharts-ycrosshairs-hidden\"></line></g></svg><div class=\"apexcharts-legend\"></div><div class=\"apexcharts-tooltip dark\"><div class=\"apexcharts-tooltip-series-group\"><span class=\"apexcharts-tooltip-marker\" style=\"background-color: rgb(253, 172, 65);\"></span><div class=\"apexcharts-tooltip-text\" style=\"font-family: Helvetica, Arial, sans-serif; font-size: 12px;\"><div class=\"apexcharts-tooltip-y-group\"><span class=\"apexcharts-tooltip-text-label\"></span><span class=\"apexcharts-tooltip-text-value\"></span></div><div class=\"apexcharts-tooltip-z-group\"><span class=\"apexcharts-tooltip-text-z-label\"></span><span class=\"apexcharts-tooltip-text-z-value\"></span></div></div></div><div class=\"apexcharts-tooltip-series-group\"><span class=\"apexcharts-tooltip-marker\" style=\"background-color: rgb(0, 207, 221);\"></span><div class=\"apexcharts-tooltip-text\" style=\"font-family: Helvetica, Arial, sans-serif; font-size: 12px;\"><div class=\"apexcharts-tooltip-y-group\"><span class=\"apexcharts-tooltip-text-label\"></span><span class=\"apexcharts-tooltip-text-value\"></span></div><div class=\"apexcharts-tooltip-z-group\"><span class=\"apexcharts-tooltip-text-z-label\"></span><span class=\"apexcharts-tooltip-text-z-value\"></span></div></div></div><div class=\"apexcharts-tooltip-series-group\"><span class=\"apexcharts-tooltip-marker\" style=\"background-color: rgb(90, 141, 238);\"></span><div class=\"apexcharts-tooltip-text\" style=\"font-family: Helvetica, Arial, sans-serif; font-size: 12px;\"><div class=\"apexcharts-tooltip-y-group\"><span class=\"apexcharts-tooltip-text-label\"></span><span class=\"apexcharts-tooltip-text-value\"></span></div><div class=\"apexcharts-tooltip-z-group\"><span class=\"apexcharts-tooltip-text-z-label\"></span><span class=\"apexcharts-tooltip-text-z-value\"></span></div></div></div></div></div></div>\n                                    \n                                    ");
            builder.OpenElement(51, "div");
            // Text block beside the donut holding the literal total and change, then the month
            // label; my-auto centers it vertically in the flex row.
            builder.AddAttribute(52, "class", "statistics-data my-auto");
            // Literal total and change for this statistic; text-success colors the positive
            // change.
            builder.AddMarkupContent(53, "<div class=\"statistics\"><span class=\"font-medium-2 mr-50 text-bold-600\">2,352</span><span class=\"text-success\">(+16.2%)</span></div>\n                                        ");
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "statistics-date");
            builder.AddMarkupContent(56, "<i class=\"bx bx-radio-circle font-small-1 text-success mr-25\"></i>\n                                            ");
            builder.OpenElement(57, "small");
            builder.AddAttribute(58, "class", "text-muted");
            // Computed from the clock on every render, with the month name in the current
            // culture's format; the trailing period is copied literally. In January, AddMonths(-2)
            // gives November of the previous year, so yyyy shows the earlier year. Only month and
            // year are printed, so AddMonths clamping the day for shorter months (for example from
            // the 31st) has no visible effect.
            builder.AddContent(59, DateTime.Now.AddMonths(-2).ToString("MMMM, yyyy."));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n                                    ");
            // Static copy of a resize-detection helper's DOM with a fixed inner size; nothing in
            // this component measures or updates it.
            builder.AddMarkupContent(61, "<div class=\"resize-triggers\"><div class=\"expand-trigger\"><div style=\"width: 214px; height: 76px;\"></div></div><div class=\"contract-trigger\"></div></div>");
            // Closes the flex wrapper and then the inline block of the first statistic, in reverse
            // order of opening.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(62, "\n                            ");

            // Second statistic: previous month
            builder.OpenElement(63, "div");
            // Same structure as the first statistic, built with its own sequence numbers 63 to 79
            // so the two blocks never share frame identities.
            builder.AddAttribute(64, "class", "d-inline-block");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "d-flex mb-75 market-statistics-2");
            builder.AddAttribute(67, "style", "position: relative;");
            // Second donut with the same geometry rule. The values 70, 40 and 30 of 140 give 180°,
            // ≈102.86° and ≈77.14°, so the last two slices swap sizes compared with the first
            // donut. Again the arcs are fixed paths that nothing recomputes.
            builder.AddMarkupContent(68, "<div id=\"donut-danger-chart\" style=\"min-height: 74.7073px;\"><div id=\"apexchartslbbr9yo9\" class=\"apexcharts-canvas apexchartslbbr9yo9 light\" style=\"width: 80px; height: 74.7073px;\"><svg id=\"SvgjsSvg1216\" width=\"80\" height=\"74.70731707317074\" xmlns=\"http://www.w3.org/2000/svg\" version=\"1.1\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:svgjs=\"http://svgjs.com/svgjs\" class=\"apexcharts-svg\" xmlns:data=\"ApexChartsNS\" transform=\"translate(0, 0)\" style=\"background: transparent;\"><g id=\"SvgjsG1218\" class=\"apexcharts-inner apexcharts-graphical\" transform=\"translate(14.5, 15)\"><defs id=\"SvgjsDefs1217\"><clipPath id=\"gridRectMasklbbr9yo9\"><rect id=\"SvgjsRect1219\" width=\"55\" height=\"77\" x=\"-1\" y=\"-1\" rx=\"0\" ry=\"0\" fill=\"#ffffff\" opacity=\"1\" stroke-width=\"0\" stroke=\"none\" stroke-dasharray=\"0\"></rect></clipPath><clipPath id=\"gridRectMarkerMasklbbr9yo9\"><rect id=\"SvgjsRect1220\" width=\"55\" height=\"77\" x=\"-1\" y=\"-1\" rx=\"0\" ry=\"0\" fill=\"#ffffff\" opacity=\"1\" stroke-width=\"0\" stroke=\"none\" stroke-dasharray=\"0\"></rect></clipPath></defs><g id=\"SvgjsG1222\" class=\"apexcharts-pie\" data:innerTranslateX=\"0\" data:innerTranslateY=\"-25\"><g id=\"SvgjsG1223\" transform=\"translate(0, -5) scale(1)\"><circle id=\"SvgjsCircle1224\" r=\"13.897560975609759\" cx=\"26.5\" cy=\"26.5\" fill=\"transparent\"></circle><g id=\"SvgjsG1225\" class=\"apexcharts-slices\"><g id=\"SvgjsG1226\" class=\"apexcharts-series apexcharts-pie-series\" seriesName=\"Installation\" rel=\"1\" data:realIndex=\"0\"><path id=\"SvgjsPath1227\" d=\"M 26.5 6.6463414634146325 A 19.853658536585368 19.853658536585368 0 0 1 26.5 46.35365853658537 L 26.5 40.39756097560976 A 13.897560975609759 13.897560975609759 0 0 0 26.5 12.602439024390241 L 26.5 6.6463414634146325 z\" fill=\"rgba(255,91,92,1)\" fill-opacity=\"1\" stroke=\"#ffffff\" stroke-opacity=\"1\" stroke-linecap=\"butt\" stroke-width=\"2\" stroke-dasharray=\"0\" class=\"apexcharts-pie-area apexcharts-donut-slice-0\" index=\"0\" j=\"0\" data:angle=\"180\" data:startAngle=\"0\" data:strokeWidth=\"2\" data:value=\"70\" data:pathOrig=\"M 26.5 6.6463414634146325 A 19.853658536585368 19.853658536585368 0 0 1 26.5 46.35365853658537 L 26.5 40.39756097560976 A 13.897560975609759 13.897560975609759 0 0 0 26.5 12.602439024390241 L 26.5 6.6463414634146325 z\"></path></g><g id=\"SvgjsG1228\" class=\"apexcharts-series apexcharts-pie-series\" seriesName=\"PagexViews\" rel=\"2\" data:realIndex=\"1\"><path id=\"SvgjsPath1229\" d=\"M 26.5 46.35365853658537 A 19.853658536585368 19.853658536585368 0 0 1 7.144114133755991 22.082145359989255 L 12.950879893629192 23.407501751992477 A 13.897560975609759 13.897560975609759 0 0 0 26.5 40.39756097560976 L 26.5 46.35365853658537 z\" fill=\"rgba(130,141,153,1)\" fill-opacity=\"1\" stroke=\"#ffffff\" stroke-opacity=\"1\" stroke-linecap=\"butt\" stroke-width=\"2\" stroke-dasharray=\"0\" class=\"apexcharts-pie-area apexcharts-donut-slice-1\" index=\"0\" j=\"1\" data:angle=\"102.85714285714289\" data:startAngle=\"180\" data:strokeWidth=\"2\" data:value=\"40\" data:pathOrig=\"M 26.5 46.35365853658537 A 19.853658536585368 19.853658536585368 0 0 1 7.144114133755991 22.082145359989255 L 12.950879893629192 23.407501751992477 A 13.897560975609759 13.897560975609759 0 0 0 26.5 40.39756097560976 L 26.5 46.35365853658537 z\"></path></g><g id=\"SvgjsG1230\" class=\"apexcharts-series apexcharts-pie-series\" seriesName=\"ActivexUsers\" rel=\"3\" data:realIndex=\"2\"><path id=\"SvgjsPath1231\" d=\"M 7.144114133755991 22.082145359989255 A 19.853658536585368 19.853658536585368 0 0 1 26.496534882917288 6.646341765803143 L 26.497574418042102 12.602439236062198 A 13.897560975609759 13.897560975609759 0 0 0 12.950879893629192 23.407501751992477 L 7.144114133755991 22.082145359989255 z\" fill=\"rgba(90,141,238,1)\" fill-opacity=\"1\" stroke=\"#ffffff\" stroke-opacity=\"1\" stroke-linecap=\"butt\" stroke-width=\"2\" stroke-dasharray=\"0\" class=\"apexcharts-pie-area apexcharts-donut-slice-2\" index=\"0\" j=\"2\" data:angle=\"77.14285714285711\" data:startAngle=\"282.8571428571429\" data:strokeWidth=\"2\" data:value=\"30\" data:pathOrig=\"M 7.144114133755991 22.082145359989255 A 19.853658536585368 19.853658536585368 0 0 1 26.496534882917288 6.646341765803143 L 26.497574418042102 12.602439236062198 A 13.897560975609759 13.897560975609759 0 0 0 12.950879893629192 23.407501751992477 L 7.144114133755991 22.082145359989255 z\"></path></g></g></g></g><line id=\"SvgjsLine1232\" x1=\"0\" y1=\"0\" x2=\"53\" y2=\"0\" stroke=\"#b6b6b6\" stroke-dasharray=\"0\" stroke-width=\"1\" class=\"apexcharts-ycrosshairs\"></line><line id=\"SvgjsLine1233\" x1=\"0\" y1=\"0\" x2=\"53\" y2=\"0\" stroke-dasharray=\"0\" stroke-width=\"0\" class=\"apexcharts-ycrosshairs-hidden\"></line></g></svg><div class=\"apexcharts-legend\"></div><div class=\"apexcharts-tooltip dark\"><div class=\"apexcharts-tooltip-series-group\"><span class=\"apexcharts-tooltip-marker\" style=\"background-color: rgb(255, 91, 92);\"></span><div class=\"apexcharts-tooltip-text\" style=\"font-family: Helvetica, Arial, sans-serif; font-size: 12px;\"><div class=\"apexcharts-tooltip-y-group\"><span class=\"apexcharts-tooltip-text-label\"></span><span class=\"apexcharts-tooltip-text-value\"></span></div><div class=\"apexcharts-tooltip-z-group\"><span class=\"apexcharts-tooltip-text-z-label\"></span><span class=\"apexcharts-tooltip-text-z-value\"></span></div></div></div><div class=\"apexcharts-tooltip-series-group\"><span class=\"apexcharts-tooltip-marker\" style=\"background-color: rgb(130, 141, 153);\"></span><div class=\"apexcharts-tooltip-text\" style=\"font-family: Helvetica, Arial, sans-serif; font-size: 12px;\"><div class=\"apexcharts-tooltip-y-group\"><span class=\"apexcharts-tooltip-text-label\"></span><span class=\"apexcharts-tooltip-text-value\"></span></div><div class=\"apexcharts-tooltip-z-group\"><span class=\"apexcharts-tooltip-text-z-label\"></span><span class=\"apexcharts-tooltip-text-z-value\"></span></div></div></div><div class=\"apexcharts-tooltip-series-group\"><span class=\"apexcharts-tooltip-marker\" style=\"background-color: rgb(90, 141, 238);\"></span><div class=\"apexcharts-tooltip-text\" style=\"font-family: Helvetica, Arial, sans-serif; font-size: 12px;\"><div class=\"apexcharts-tooltip-y-group\"><span class=\"apexcharts-tooltip-text-label\"></span><span class=\"apexcharts-tooltip-text-value\"></span></div><div class=\"apexcharts-tooltip-z-group\"><span class=\"apexcharts-tooltip-text-z-label\"></span><span class=\"apexcharts-tooltip-text-z-value\"></span></div></div></div></div></div></div>\n                                    \n                                    ");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "statistics-data my-auto");
            // Literal total and change for the second statistic; text-danger colors the negative
            // change.
            builder.AddMarkupContent(71, "<div class=\"statistics\"><span class=\"font-medium-2 mr-50 text-bold-600\">2,234</span><span class=\"text-danger\">(-4.9%)</span></div>\n                                        ");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "statistics-date");
            builder.AddMarkupContent(74, "<i class=\"bx bx-radio-circle font-small-1 text-success mr-25\"></i>\n                                            ");
            builder.OpenElement(75, "small");
            builder.AddAttribute(76, "class", "text-muted");
            // Same formatting as the first month label, one month back; in January this gives
            // December of the previous year.
            builder.AddContent(77, DateTime.Now.AddMonths(-1).ToString("MMMM, yyyy."));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(78, "\n                                    ");
            builder.AddMarkupContent(79, "<div class=\"resize-triggers\"><div class=\"expand-trigger\"><div style=\"width: 190px; height: 76px;\"></div></div><div class=\"contract-trigger\"></div></div>");
            builder.CloseElement();
            builder.CloseElement();

            // Closes, in order, the col-md-9 column, the inner row, card-body and card-content.
            // The card stays open, so the table below becomes its next child.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(80, "\n            ");

            // Per-representative table
            builder.AddMarkupContent(81, "<div class=\"table-responsive ps\"><table id=\"table-marketing-campaigns\" class=\"table table-borderless table-marketing-campaigns mb-0\"><thead><tr><th>Komercijalista</th>\n                            <th>Ukupno poseta u rutinu</th>\n                            <th>Realizovane poste iz rutinga</th>\n                            <th>Posete van rutinga</th>\n                            <th>Ukupno trebovanja</th></tr></thead>\n                    <tbody><tr><td class=\"py-1 line-ellipsis\">John Wick</td>\n                            <td class=\"py-1 text-center\"><span>23</span></td>\n                            <td class=\"text-center py-1\">12 (52.00 %)</td>\n                            <td class=\"text-center py-1\">0</td>\n                            <td class=\"text-center py-1\">0</td></tr>\n\n                        <tr><td class=\"py-1 line-ellipsis\">Viggo Tarasov</td>\n                            <td class=\"text-center py-1\"><span>34</span></td>\n                            <td class=\"text-center py-1\">16 (47.00 %)</td>\n                            <td class=\"text-center py-1\">0</td>\n                            <td class=\"text-center py-1\">1</td></tr>\n\n                        <tr><td class=\"py-1 line-ellipsis\">Iosef Tarasov</td>\n                            <td class=\"text-center py-1\"><span>36</span></td>\n                            <td class=\"text-center py-1\">18 (50.00 %)</td>\n                            <td class=\"text-center py-1\">1</td>\n                            <td class=\"text-center py-1\">9</td></tr>\n\n                        <tr><td class=\"py-1 line-ellipsis\">Gianna D'Antonio</td>\n                            <td class=\"text-center py-1\"><span>35</span></td>\n                            <td class=\"text-center py-1\">29 (82.86 %)</td>\n                            <td class=\"text-center py-1\">1</td>\n                            <td class=\"text-center py-1\">12</td></tr>\n\n                        <tr><td class=\"py-1 line-ellipsis\">Bowery King</td>\n                            <td class=\"text-center py-1\"><span>26</span></td>\n                            <td class=\"text-center py-1\">20 (76.92 %)</td>\n                            <td class=\"text-center py-1\">5</td>\n                            <td class=\"text-center py-1\">14</td></tr></tbody></table>\n                \n                <div class=\"ps__rail-x\" style=\"left: 0px; bottom: 0px;\"><div class=\"ps__thumb-x\" tabindex=\"0\" style=\"left: 0px; width: 0px;\"></div></div><div class=\"ps__rail-y\" style=\"top: 0px; right: 0px;\"><div class=\"ps__thumb-y\" tabindex=\"0\" style=\"top: 0px; height: 0px;\"></div></div></div>");
            // Closes the card, the col-12 column and the report row that carries hidden, in that
            // order. Nothing after this point is affected by ShowReport.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Blank text node between the report row and the style element.
            builder.AddMarkupContent(82, "\n\n\n\n");

            // Style element emitted in this component's own output, outside the hidden row, so its
            // rules are present whenever the page renders, whatever ShowReport holds. The
            // selectors are not scoped: rules such as .table td and footer apply to every matching
            // element on the page while this component is shown, not only to this report.
            // card-custom-height, with !important, is what fixes the summary cards at 184px.
            builder.AddMarkupContent(83, "<style>\ndiv.box {\n    height: inherit;\n    border: 1px solid #ffffff;\n    background-color: #ffffff;\n    padding: 15px;\n}\n\n.commercial-review {\n    width: calc(100% - 30px);\n}\n\n.commercial-review > .ddluser-container {\n    padding-left: 0;\n    padding-top: 0;\n}\n\n.review-heading {\n    margin-top: 4px;\n}\n\n.reviewContaier {\n    border: none;\n}\n\n.review-info:empty::after {\n    content: \"Rezime dana nije unet.\";\n    background-color: #f5f6fa;\n    padding: 6px;\n    text-align: left;\n    line-height: 18px;\n    width: 100%;\n    display: block;\n}\n\n.reviewContaier > .content {\n    cursor: pointer;\n    align-items: center;\n}\n\n.review-heading,\n.reviewContaier > .content {\n    display: flex;\n}\n\n.review-heading > span,\n.reviewContaier > .content > span {\n    display: block;\n    width: 100%;\n    padding: 12px 8px;\n    line-height: 20px;\n    text-align: left;\n}\n\n.review-heading > span {\n    border: none;\n    background-color: #f5f6fa;\n    text-transform: uppercase;\n    color: #a3a6b4;\n    font-family: Roboto Condensed;\n    font-size: 12px;\n    font-weight: 600;\n    padding: 14px 8px;\n}\n\n.reviewContaier.opened > .content {\n    background-color: #F5F6FA;\n    border-top: 2px solid #fff;\n}\n\n.reviewContaier.opened > .content > span:first-child {\n    font-weight: bold;\n}\n\n\n.review-info > .template-daily-review {\n    background-color: #f5f6fa;\n    padding: 6px;\n    text-align: left;\n    line-height: 18px;\n}\n\nfooter {\n    padding: 12px 48px 0;\n}\n\n.date-style {\n    color: #269abc\n}\n\n.table-responsive {\n    border: none;\n    margin-top: 15px;\n}\n\n.report-container th {\n    white-space: normal !important;\n}\n\n.box-col li {\n    display: inline-block;\n    margin: 15px 30px;\n}\n\n.attributes > .name {\n    display: block;\n    font-size: 18px;\n    line-height: 22px;\n    margin-bottom: 5px;\n}\n\n.daily-report .x_title {\n    border: none;\n    margin: 12px 6px;\n}\n\n.daily-report .x_title h2 {\n    font-weight: 600;\n    font-size: inherit;\n    overflow: visible;\n}\n\n.ddluser-container {\n    padding: 20px 10px;\n}\n\n.ddluser-container .btn {\n    padding: 6px 24px;\n    margin-top: 6px;\n}\n\n.ddluser-container .k-dropdown {\n    width: 100%;\n}\n\n.ddluser-container .k-header {\n    background-color: #fafafa;\n}\n\n.ddluser-container .k-dropdown,\n.ddluser-container .k-datepicker {\n    -webkit-box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);\n    -moz-box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);\n    box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);\n}\n\n.ddluser-container .k-dropdown>span,\n.ddluser-container .k-datepicker>span {\n    height: 36px;\n}\n\n.table td,\n.table th {\n    text-align: left;\n}\n\n#report_summary {\n    background: #fff;\n    padding: 15px 8px;\n    margin-bottom: 30px;\n    margin-top: 0;\n    border: 1px solid #43425D;\n\n}\n\n#report_summary .name {\n    font-size: 28px;\n}\n\n.report-item .name {\n    font-weight: bold;\n}\n\n#report_summary .report-item .attributes span {\n    font-size: 16px;\n}\n\n#report_summary h2,\n.box-col h2 {\n    font-weight: 600;\n    font-size: inherit !important;\n    border: none !important;\n}\n\n#report_summary .x_title,\n.box-col .x_title {\n    border: none !important;\n}\n\n.ddlTitle {\n    text-transform: uppercase;\n    margin-bottom: 5px;\n}\n\n.date-top {\n    position: relative;\n    top: 5px;\n}\n\n.currency::after {\n    content: \" RSD\";\n}\n\n#stickyhead.review-heading {\n    position: -webkit-sticky;\n    position: sticky;\n    top: 68px;\n    z-index: 2;\n\n    -webkit-box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);\n    -moz-box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);\n    box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);\n}\n\n.commercial-review .report-container .report-item .attributes > span:nth-child(2) {\n    margin-bottom: 5px;\n    display: inline-block;\n}\n.report-container .report-item .attributes > span.percent {\n    background-color: unset;\n    font-size: 16px;\n    line-height: 18px;\n    padding: 0;\n    display: inline-block;\n}\n.report-container .report-item .attributes > span.percent::after {\n    content: none;\n}\n.report-container .report-item .attributes > span.percent:empty {\n    padding: 0;\n    display: none;\n}\n\n.table-percent {\n    color: #a3a6b4;\n    font-family: Roboto Condensed;\n    font-weight: 600;\n    margin-left: 5px;\n}\n\n    .card-custom-height{\n        height : 184px !important;\n    }\n\n</style>");
        }
    }
}
