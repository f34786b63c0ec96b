/*
 * Builds the seller-visits report page by hand on a RenderTreeBuilder, with no Razor markup. At
 * the top it renders the filter row: two date pickers, a salesperson dropdown, and the Show and
 * Export buttons. Below that come the error line and the loading indicator, then the report
 * itself, which is only drawn when Data holds days. The report has eight summary cards and one
 * card per day, each day card holding a visit table. A single modal shows the questionnaire
 * answers of a clicked visit. The partial class supplies the state it reads (Data, ScenarioGroups,
 * SelectedUser, the date values). The partial class also supplies the handlers wired here
 * (GetReport, Export, GetVisit), and it relies on the LoadingReport and Modal references captured
 * during rendering.
 */
using B2BAdmin.Models;
using B2BAdmin50.Components;
using B2BAdmin50.Components.Reports;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using System.Linq.Expressions;

namespace B2BAdmin50.Pages.Reports.SellerVisits
{
    public partial class ByUser
    {
        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can pair old and new frames between
        /// renders. Each helper call opens a region, which lets its inner numbering restart at 0
        /// without clashing with the numbers used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row align-items-center row-gap-1 mb-2");
            // The two pickers get outer sequences 2 and 3. The lambdas write the picked value
            // straight into the page properties that GetReport later validates.
            RenderDatePicker(builder, 2, DateValueFrom, value => DateValueFrom = value, () => DateValueFrom);
            RenderDatePicker(builder, 3, DateValueTo, value => DateValueTo = value, () => DateValueTo);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-lg-3 col-md-3 col-sm-4 col-xs-12");
            // The dropdown's value type is Guid, so an empty selection stays Guid.Empty, which
            // GetReport rejects.
            builder.OpenComponent<SfDropDownList<Guid, User>>(6);
            builder.AddAttribute(7, "Placeholder", (string)Local["SelectSalesperson"]);
            // SellerUsers is filled by GetSellerUsers during initialization and can still be null
            // on the first render.
            builder.AddAttribute(8, "DataSource", (IEnumerable<User>)SellerUsers);
            builder.AddAttribute(9, "Value", SelectedUser);
            // ValueChanged keeps SelectedUser in step with the dropdown, and ValueExpression gives
            // the component the bound member for two-way binding.
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => SelectedUser = value));
            builder.AddAttribute(11, "ValueExpression", (Expression<Func<Guid>>)(() => SelectedUser));
            // The field settings map the list's value and text to the User members named "uid" and
            // "Name" by string. Renaming those properties on User breaks the mapping without a
            // compile error.
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(13);
                fields.AddAttribute(14, "Value", "uid");
                fields.AddAttribute(15, "Text", "Name");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "btn btn-primary mr-1");
            // The Show button is a styled div, so a click only calls GetReport and there is no
            // form submit.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetReport));
            builder.AddContent(21, (string)Local["BTN_SHOW"]);
            builder.CloseElement();
            // Export appears only after a report has loaded once. Nothing in these files sets
            // IsReportLoaded back to false.
            if (IsReportLoaded)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "btn btn-success mr-1");
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Export));
                builder.AddContent(25, "Export");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            // The hidden attribute is a bool. Blazor drops a false boolean attribute, so the div
            // becomes visible once ErrorMessage is non-empty.
            builder.AddAttribute(27, "hidden", string.IsNullOrEmpty(ErrorMessage));
            builder.AddAttribute(28, "style", "color: var(--red)");
            builder.AddContent(29, ErrorMessage);
            builder.CloseElement();

            // The captured reference is what GetReport calls Show and Hide on, so the page must
            // have rendered once before a report is requested.
            builder.OpenComponent<LoadingReport>(30);
            builder.AddComponentReferenceCapture(31, value => LoadingReport = (LoadingReport)value);
            builder.CloseComponent();

            // GetReport sets Data to null before fetching, so this whole block disappears while a
            // new report loads.
            if (Data != null && Data.Count > 0)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "row");
                // Adds up, over all days, the TotalOrdered of each day's first visit.
                // PrepareResult sorts each day with finished visits first, by start time, so this
                // is the earliest finished visit, or the earliest visit if none finished. Every
                // day is created together with a visit, so FirstOrDefault returns a visit. Sum
                // over decimal? skips nulls and returns 0 rather than null, which makes .Value
                // hold.
                RenderSummaryCard(builder, 34, "Trebovano (Aplikacija)", Math.Round(Data.Sum(ex => ex.Clients.FirstOrDefault().TotalOrdered).Value, 2), true);
                // Counts planned visits across every day, whether or not they were finished.
                RenderSummaryCard(builder, 35, "Zadati Ruting", Data.Sum(ex => ex.Clients.Count(ex1 => ex1.Planned)), false);
                // Built the same way as the first card, from each day's first visit's
                // TotalInvoiced.
                RenderSummaryCard(builder, 36, "Realizovani neto promet (TT)", Math.Round(Data.Sum(ex => ex.Clients.FirstOrDefault().TotalInvoiced).Value, 2), true);
                RenderSummaryCard(builder, 37, "Realizovane posete", Data.Sum(ex => ex.Clients.Count(ex1 => ex1.Done)), false);
                // TotalOrders is int?, so the sum is an int? that skips null days. It is shown as
                // a plain number.
                RenderSummaryCard(builder, 38, "Ukupno trebovanja", Data.Sum(ex => ex.Clients.FirstOrDefault().TotalOrders), false);
                // Counts unplanned visits, finished or not. With the planned count this adds up to
                // the total card: for example 3 planned plus 2 unplanned shows 5.
                RenderSummaryCard(builder, 39, "Posete van rutinga", Data.Sum(ex => ex.Clients.Count(ex1 => !ex1.Planned)), false);
                // Counts visits whose source row carried an order document.
                RenderSummaryCard(builder, 40, "Trebovanja u poseti", Data.Sum(ex => ex.Clients.Count(ex1 => ex1.Order)), false);
                RenderSummaryCard(builder, 41, "Ukupno poseta", Data.Sum(ex => ex.Clients.Count()), false);

                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "col-12");
                // Days render in the order PrepareResult created them, which is the order in which
                // their dates first appear in the API result. Each iteration reuses sequence 44
                // inside its own region.
                foreach (var day in Data)
                {
                    RenderDay(builder, 44, day);
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // One modal instance is shared by every visit. GetVisit refills ScenarioGroups and
            // ModalTitle before opening it.
            builder.OpenComponent<Modal>(45);
            builder.AddAttribute(46, "Width", 800);
            builder.AddAttribute(47, "Title", (RenderFragment)(title =>
            {
                title.AddContent(48, "Pregled Posete ");
                title.AddContent(49, ModalTitle);
            }));
            // The body is a method group, so it reads ScenarioGroups each time the modal renders,
            // not when this line runs.
            builder.AddAttribute(50, "Body", (RenderFragment)RenderVisitBody);
            builder.AddAttribute(51, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenElement(52, "button");
                footer.AddAttribute(53, "class", "btn btn-primary btn-sm");
                footer.AddAttribute(54, "type", "button");
                // The footer button only closes the modal. It leaves ScenarioGroups as they are
                // until the next GetVisit.
                footer.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalVisit.Close()));
                footer.AddContent(56, "Odustani");
                footer.CloseElement();
            }));
            // ModalVisit is assigned after this render completes. GetVisit calls Open on it.
            builder.AddComponentReferenceCapture(57, value => ModalVisit = (Modal)value);
            builder.CloseComponent();

            // Both style blocks are emitted as raw markup at the end of every render. Inside the
            // verbatim strings, a doubled quote becomes a single quote in the CSS.
            builder.AddMarkupContent(58, ReportStyles);
            builder.AddMarkupContent(59, VisitStyles);
        }

        /// <summary>
        /// Wraps one Syncfusion date picker in a grid column inside a region at the given sequence.
        /// The value, the setter and the expression arrive separately because the picker needs all
        /// three for binding. The setter is turned into the ValueChanged callback.
        /// </summary>
        private void RenderDatePicker(RenderTreeBuilder builder, int sequence, DateTime? value, Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
            builder.OpenComponent<SfDatePicker<DateTime?>>(2);
            builder.AddAttribute(3, "Placeholder", "Choose a Date");
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws one summary tile at the given sequence, with an icon badge, a title and a value.
        /// The value is an object written through AddContent, so a null value renders as nothing.
        /// When currency is true, " RSD" is appended after the number.
        /// </summary>
        private void RenderSummaryCard(RenderTreeBuilder builder, int sequence, string title, object value, bool currency)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 col-sm-6 col-lg-4 col-xxl-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card text-center");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body py-1");
            builder.AddMarkupContent(8, "<div class=\"badge-circle badge-circle-lg badge-circle-light-success mx-auto mb-50\"><i class=\"bx bx-briefcase-alt font-medium-5\"></i></div>");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "text-muted line-ellipsis");
            builder.AddContent(11, title);
            builder.CloseElement();
            builder.OpenElement(12, "h3");
            builder.AddAttribute(13, "class", "mb-0");
            builder.AddContent(14, value);
            if (currency)
                builder.AddContent(15, " RSD");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same tile shape as RenderSummaryCard, but without the icon badge, with smaller grid
        /// column classes and with top margin. It is used for the per-day figures inside RenderDay.
        /// </summary>
        private void RenderDayCard(RenderTreeBuilder builder, int sequence, string title, object value, bool currency)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 col-sm-6 col-md-6 col-lg-4 col-xl-3 col-xxl-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card text-center mt-2 mb-0");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "text-muted line-ellipsis");
            builder.AddContent(10, title);
            builder.CloseElement();
            builder.OpenElement(11, "h3");
            builder.AddAttribute(12, "class", "mb-0");
            builder.AddContent(13, value);
            if (currency)
                builder.AddContent(14, " RSD");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one day card with three parts: a header showing the date, a row of six day
        /// tiles, and a table with one row per visit. Clicking a row opens that visit's answers
        /// through GetVisit.
        /// </summary>
        private void RenderDay(RenderTreeBuilder builder, int sequence, UserDays day)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card marketing-campaigns");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header d-flex justify-content-between align-items-center pb-1");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddMarkupContent(6, "<i class=\"bx bx-calendar\"></i>");
            // The "d" format is the current culture's short date. PrepareResult already strips the
            // time, so only the date appears.
            builder.AddContent(7, day.Date.ToString("d"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            // Counts visits planned for this day, finished or not.
            RenderDayCard(builder, 12, "Zadati ruting", day.Clients.Count(ex => ex.Planned), false);
            // Because Done comes from end_date having a value, this equals the number of planned
            // visits that are Done.
            RenderDayCard(builder, 13, "Realizovane posete iz rutinga", day.Clients.Count(ex => ex.EndVisit.HasValue && ex.Planned), false);
            // Counts every unplanned visit on the day, including ones that never ended.
            RenderDayCard(builder, 14, "Realizovane posete van rutinga", day.Clients.Count(ex => !ex.Planned), false);
            // Takes TotalOrders from the first visit only. A null value renders an empty tile
            // value.
            RenderDayCard(builder, 15, "Ukupno trebovanja", day.Clients.FirstOrDefault().TotalOrders, false);
            // Counts this day's visits that carried an order document.
            RenderDayCard(builder, 16, "Trebovanja u poseti", day.Clients.Count(ex => ex.Order), false);
            // This reads a single visit's TotalOrdered and shows 0 when that value is missing.
            // Math.Round to two places rounds half to even, so 12.345 shows as 12.34.
            RenderDayCard(builder, 17, "Trebovano", Math.Round(day.Clients.FirstOrDefault().TotalOrdered ?? 0, 2), true);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "table-responsive table-hover");
            builder.OpenElement(20, "table");
            builder.AddAttribute(21, "class", "table table-borderless table-marketing-campaigns my-1");
            // The header's five columns match, in order, the five td cells written per row below.
            builder.AddMarkupContent(22, "<thead><tr><th>Ime komitenta</th><th>Pocetak</th><th>Trajanje</th><th>Zavrsetak</th><th>Trebovanje</th></tr></thead>");
            builder.OpenElement(23, "tbody");
            // Rows follow the Clients order set in PrepareResult: finished visits by start time,
            // then unfinished ones by start time.
            foreach (var client in day.Clients)
            {
                builder.OpenElement(24, "tr");
                // Picks the row class. A planned and finished visit gets no extra class. A planned
                // but unfinished one gets "not-done", shown with a red "NR" tag. An unplanned one
                // gets "not-scheduled", shown with a blue "VR" tag, even when it was finished.
                builder.AddAttribute(25, "class", "enter-to-scenario-review " + (client.Planned ? client.Done ? "" : "not-done" : "not-scheduled"));
                // The lambda captures this iteration's client, because a foreach variable is fresh
                // per iteration. Each row therefore opens its own visit.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetVisit(client)));

                builder.OpenElement(27, "td");
                builder.OpenElement(28, "div");
                builder.AddContent(29, client.ClientName);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(30, "td");
                // The start time is shown only for finished visits, so an unfinished visit's row
                // has an empty start cell.
                if (client.EndVisit.HasValue)
                    builder.AddContent(31, client.StartVisit.ToString("HH:mm"));
                builder.CloseElement();

                builder.OpenElement(32, "td");
                if (client.EndVisit.HasValue)
                {
                    builder.OpenElement(33, "span");
                    // Duration is end minus start in whole minutes. Math.Round on a double rounds
                    // halves to even: 12 min 30 s shows 12, and 13 min 30 s shows 14.
                    builder.AddContent(34, Math.Round(client.EndVisit.Value.Subtract(client.StartVisit).TotalMinutes, 0));
                    builder.AddContent(35, " min");
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(36, "td");
                builder.AddContent(37, client.EndVisit.HasValue ? client.EndVisit.Value.ToString("HH:mm") : "");
                builder.CloseElement();

                builder.OpenElement(38, "td");
                builder.AddAttribute(39, "style", "max-width: 75px;");
                // A check icon marks visits with an order document. The cell is otherwise left
                // empty.
                if (client.Order)
                    builder.AddMarkupContent(40, "<i class=\"bx bx-check\"></i>");
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the modal body from ScenarioGroups and renders nothing when the list is null or
        /// empty. Each group becomes a full-width column, and its questions keep the order GetVisit
        /// added them in.
        /// </summary>
        private void RenderVisitBody(RenderTreeBuilder builder)
        {
            if (ScenarioGroups != null && ScenarioGroups.Count > 0)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "commercial-panel");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "commercial-answer-panel");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "row");
                foreach (var group in ScenarioGroups)
                {
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "col-12");
                    foreach (var question in group.Questions)
                    {
                        // Matching is on the exact runtime type, so a question of any other type,
                        // including a subclass, is skipped without output.
                        if (question.GetType() == typeof(AnswerMemo))
                        {
                            var memo = question as AnswerMemo;
                            builder.OpenElement(8, "span");
                            builder.OpenElement(9, "div");
                            builder.OpenElement(10, "div");
                            builder.AddAttribute(11, "class", "question-title");
                            builder.AddContent(12, memo.Question);
                            builder.CloseElement();
                            builder.OpenElement(13, "div");
                            builder.AddAttribute(14, "class", "visit-data-memo");
                            builder.AddContent(15, memo.Answer);
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        else if (question.GetType() == typeof(AnswerImage))
                        {
                            var images = question as AnswerImage;
                            builder.OpenElement(16, "span");
                            builder.OpenElement(17, "div");
                            builder.OpenElement(18, "div");
                            builder.AddAttribute(19, "class", "question-title");
                            builder.AddContent(20, images.Question);
                            builder.CloseElement();
                            builder.OpenElement(21, "div");
                            builder.AddAttribute(22, "class", "visit-data-image");
                            // Each image id is uppercased and placed into a fixed file address
                            // pattern, one img per id. An empty list leaves the image container
                            // empty.
                            foreach (var id in images.Answer)
                            {
                                builder.OpenElement(23, "img");
                                builder.AddAttribute(24, "class", "visit-img open-big-image");
                                builder.AddAttribute(25, "src", string.Format("https://files.example/visitimages/{0}.jpg", id.ToUpper()));
                                builder.CloseElement();
                            }
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        else if (question.GetType() == typeof(AnswerMultichoise))
                        {
                            var multichoise = question as AnswerMultichoise;
                            builder.OpenElement(26, "span");
                            builder.OpenElement(27, "div");
                            builder.OpenElement(28, "div");
                            builder.AddAttribute(29, "class", "question-title");
                            builder.AddContent(30, multichoise.Question);
                            builder.CloseElement();
                            builder.OpenElement(31, "div");
                            builder.AddAttribute(32, "class", "visit-data-image");
                            // Each option of the question becomes a disabled checkbox with its
                            // label, ticked when GetVisit found it among the chosen values.
                            foreach (var multiSelect in multichoise.Answer)
                            {
                                builder.OpenElement(33, "div");
                                builder.OpenElement(34, "input");
                                builder.AddAttribute(35, "type", "checkbox");
                                builder.AddAttribute(36, "name", "scales");
                                builder.AddAttribute(37, "disabled");
                                // checked is formatted through BindConverter. The binder writes a
                                // change back into Selected, and SetUpdatesAttributeName tells the
                                // renderer that onchange updates the checked attribute.
                                builder.AddAttribute(38, "checked", BindConverter.FormatValue(multiSelect.Selected, culture: null));
                                builder.AddAttribute(39, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => multiSelect.Selected = value, multiSelect.Selected, culture: null));
                                builder.SetUpdatesAttributeName("checked");
                                builder.CloseElement();
                                builder.OpenElement(40, "label");
                                builder.AddAttribute(41, "for", "scales");
                                builder.AddContent(42, multiSelect.Question);
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Page CSS. Its .not-scheduled and .not-done rules add the coloured tags and text colour
        /// to the visit rows classed in RenderDay.
        /// </summary>
        private const string ReportStyles = @"<style>
    .commercial-report {
        margin-left: 32px;
        width: calc(100% - 30px);
    }

        .commercial-report > .ddluser-container {
            padding-left: 0;
            padding-top: 0;
        }

        .commercial-report .table > tbody > tr > td {
            line-height: 18px;
        }


    footer {
        padding: 12px 48px 0;
    }


    div.box {
        height: inherit;
        border: 1px solid #ffffff;
        background-color: #ffffff;
        padding: 15px;
    }

    .box-col li {
        display: inline-block;
        margin: 15px 30px;
    }

    .attributes > .name {
        display: block;
        font-size: 18px;
        line-height: 22px;
        margin-bottom: 5px;
    }

    .daily-report .x_title {
        border: none;
        margin: 12px 6px;
    }

        .daily-report .x_title h2 {
            font-weight: 600;
            font-size: inherit;
            overflow: visible;
        }

    .ddluser-container {
        padding: 20px 10px;
    }

        .ddluser-container .btn {
            padding: 6px 24px;
            margin-top: 6px;
        }

        .ddluser-container .k-dropdown {
            width: 100%;
        }

        .ddluser-container .k-header {
            background-color: #fafafa;
        }

        .ddluser-container .k-dropdown,
        .ddluser-container .k-datepicker {
            -webkit-box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);
            -moz-box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);
            box-shadow: 0px 2px 6px 0px rgba(0, 0, 0, 0.04);
        }

            .ddluser-container .k-dropdown > span,
            .ddluser-container .k-datepicker > span {
                height: 36px;
            }

    .table td,
    .table th {
        text-align: left;
    }

    #report_summary {
        background: #fff;
        padding: 15px 8px;
        margin-bottom: 30px;
        margin-top: 0;
    }

        #report_summary .name {
            font-size: 28px;
        }

    .report-item .name {
        font-weight: bold;
    }

    #report_summary .report-item .attributes span {
        font-size: 16px;
    }

    .report-container .report-item .attributes > span.percent {
        background-color: unset;
        line-height: 18px;
        padding: 0;
        padding-left: 16px;
        display: inline-block;
    }

    .report-container .report-item .attributes > .name {
        display: inline-block;
    }

    .report-container .report-item .attributes > span.percent::after {
        content: none;
    }

    .report-container .report-item .attributes > span.percent:empty {
        padding: 0;
        display: none;
    }

    #report_summary .report-container .report-item {
        border: 15px solid #fff;
    }


    #report_summary h2,
    .box-col h2 {
        font-weight: 600;
        font-size: inherit !important;
        border: none !important;
    }

    #report_summary .x_title,
    .box-col .x_title {
        border: none !important;
    }

    .ddlTitle {
        text-transform: uppercase;
        margin-bottom: 5px;
    }

    .date-top {
        position: relative;
        top: 5px;
    }

    .currency::after {
        content: "" RSD"";
    }

    .template-visits-toggle {
        display: block;
        color: #73879c;
        width: 100%;
        text-align: center;
        cursor: pointer;
        padding-bottom: 8px;
    }

    .k-arcgauge-label {
        font-size: 40px;
        text-align: center;
        position: absolute;
        left: 0 !important;
        right: 0;
    }

    .not-scheduled td:first-child div::before {
        content: ""VR"";
        left: 0;
        top: 0;
        background: var(--blue);
        color: #fff;
        padding: 1px 3px;
        border-radius: 2px;
        margin-right: 3px;
        font-size: 12px;
        text-transform: uppercase;
    }

    .not-scheduled td {
        position: relative
    }

    .not-scheduled {
        color: var(--blue) !important;
    }

    .not-done td:first-child div::before {
        content: ""NR"";
        left: 0;
        top: 0;
        background: var(--red);
        color: #fff;
        padding: 1px 3px;
        border-radius: 2px;
        margin-right: 3px;
        font-size: 12px;
        text-transform: uppercase;
    }

    .not-done td {
        position: relative
    }

    .not-done {
        color: var(--red) !important;
    }
</style>
";

        /// <summary>
        /// CSS for the modal body. The .visit-data-image rules cap images at 160px high and let a
        /// long image strip scroll sideways instead of wrapping.
        /// </summary>
        private const string VisitStyles = @"<style>
    .questionnaire_review .review-images .image, .commercial-panel .visit-data-image > img {
        max-width: 100%;
        max-height: 160px;
        display: inline;
        margin-right: 12px;
    }

    .commercial-panel .visit-data-image {
        white-space: nowrap;
        overflow-x: auto;
        overflow-y: hidden;
        margin-bottom: 8px;
    }


    .not-sch {
        color: #56b3f7;
    }

        .not-sch::before {
            content: ""VR"";
            left: 0;
            top: 0;
            background: #56b3f7;
            color: #fff;
            padding: 1px 3px;
            border-radius: 2px;
            margin-right: 3px;
            font-size: 12px;
            text-transform: uppercase;
        }

    .x_title {
        color: #56b3f7;
        padding: 6px 5px 6px !important;
        border-bottom: 2px solid #b1dcfb;
    }

        .x_title h2 {
            font-size: 24px;
        }

    .commercial-panel {
        padding: 10px 0;
        border-bottom: 8px solid #f0f0f7;
    }

        .commercial-panel .visit-date {
            background-color: #f0f0f782;
            padding: 5px;
            font-size: 16px;
            font-weight: 600;
        }

        .commercial-panel .comerical-answer-panel {
            /* border: solid 2px #f0f0f782; */
            padding: 15px;
        }

        .commercial-panel .question-title {
            font-size: 12px;
            background-color: transparent !important;
            font-weight: 600;
        }

    .visit-data-image {
        padding: 10px;
    }

    .visit-data-memo {
        padding: 10px;
    }

    .visit-data-image:empty {
        content: ""Nema unetih slika""
    }

    .gstyle-user {
        width: 50px;
        height: 50px;
        border: 1px solid #f0f0f7;
        border-radius: 100%;
        text-align: center;
        line-height: 50px;
        font-size: 22px;
        display: inline-block;
        color: #fff;
        background: #3F51B5;
        font-weight: 400;
    }

    .object-name {
        margin-bottom: 0;
        margin-left: 5px;
        margin-top: 5px;
        font-weight: bold;
        font-size: 16px;
    }

        .object-name i {
            position: relative;
            top: 7px;
        }

        .object-name .address {
            display: block;
            margin-left: 28px;
            margin-top: 2px;
        }

    .commercial-panel:nth-child(1) > .commercial-name > .gstyle-user {
        background: #3F51B5;
    }

    .commercial-panel:nth-child(2) > .commercial-name > .gstyle-user {
        background: #2196F3;
    }

    .commercial-panel:nth-child(3) > .commercial-name > .gstyle-user {
        background: #03A9F4;
    }

    .commercial-panel:nth-child(4) > .commercial-name > .gstyle-user {
        background: #00BCD4;
    }

    .commercial-panel:nth-child(5) > .commercial-name > .gstyle-user {
        background: #009688;
    }

    .commercial-panel:nth-child(6) > .commercial-name > .gstyle-user {
        background: #4CAF50;
    }

    .commercial-panel:nth-child(7) > .commercial-name > .gstyle-user {
        background: #8BC34A;
    }

    .commercial-panel:nth-child(8) > .commercial-name > .gstyle-user {
        background: #CDDC39;
        color: #3e464c
    }

    .commercial-panel:nth-child(9) > .commercial-name > .gstyle-user {
        background: #FFEB3B;
        color: #3e464c;
    }

    .commercial-panel:nth-child(10) > .commercial-name > .gstyle-user {
        background: #FFEB3B;
        color: #3e464c;
    }

    .commercial-panel:nth-child(11) > .commercial-name > .gstyle-user {
        background: #FFC107;
        color: #3e464c;
    }

    .commercial-panel:nth-child(12) > .commercial-name > .gstyle-user {
        background: #FF9800;
        color: #3e464c;
    }

    .commercial-panel:nth-child(13) > .commercial-name > .gstyle-user {
        background: #FF5722;
        color: #3e464c;
    }

    .commercial-panel:nth-child(14) > .commercial-name > .gstyle-user {
        background: #795548;
        color: #3e464c;
    }

    .commercial-panel:nth-child(15) > .commercial-name > .gstyle-user {
        background: #9E9E9E;
        color: #3e464c;
    }

    .comerical-answer-panel .row > div:nth-child(2) {
        border-left: none;
        border-right: none;
        background: #f8f8fb
    }

    .comerical-answer-panel .row > div {
        border: 2px solid #f0f0f7;
        padding: 15px;
    }

    .comerical-answer-panel .row {
        display: flex
    }




    .report-container {
        display: flex;
        float: none;
        justify-content: space-between;
        margin-bottom: 15px;
        padding: 0;
        font-size: 12px;
    }

    .x_title h2 {
        margin: 5px 0 6px;
        float: left;
        display: block;
        text-overflow: ellipsis;
        overflow: hidden;
        white-space: nowrap;
        color: #56b3f7;
    }

    #reportScenario {
        background-color: #fff;
        /*border: 2px dotted #43425D;*/
        margin-bottom: 15px;
    }

        #reportScenario .report-container {
            margin-bottom: 0;
        }

        #reportScenario.commercial-report > .report-container {
            display: grid;
            grid-template-columns: repeat(3, 1fr);
        }

        #reportScenario .report-container .report-item {
            /*border: 15px solid #fff;*/
        }

        #reportScenario .name {
            font-size: 28px;
        }

    .report-container .report-item .attributes > .name {
        background: #fff;
    }

    .commercial-report#reportScenario,
    .commercial-report#example,
    .commercial-report#report_summary {
        border: 2px dotted #43425D;
    }

    .commercial-report#reportScenario,
    .commercial-report#example {
        border-bottom: none;
        margin-top: 12px;
    }

    .commercial-report#report_summary {
        border-top: none;
    }

        .commercial-report#reportScenario:empty,
        .commercial-report#example:empty,
        .commercial-report#report_summary:empty {
            border: none;
        }


    .report-container #chartVisits {
        width: 100%;
        min-width: 400px;
        margin: 0 auto;
        touch-action: pan-y !important;
    }

    .commercial-report #chartVisits > .k-chart,
    .commercial-review #chartVisits {
        touch-action: pan-y !important;
    }

    .report-container .report-item {
        width: 100%;
        text-align: center;
    }

        .report-container .report-item .attributes {
            border: 1px solid #f5f6fa;
        }

            .report-container .report-item .attributes > span {
                display: block;
                background-color: #f5f6fa;
                text-transform: uppercase;
                color: #a3a6b4;
                /*font-family: Roboto Condensed;*/
                font-weight: 600;
                padding: 14px 0;
            }

            .report-container .report-item .attributes > .name {
                padding: 14px 0;
                /* border-bottom: 1px solid #f5f6fa; */
            }
</style>";
    }
}
