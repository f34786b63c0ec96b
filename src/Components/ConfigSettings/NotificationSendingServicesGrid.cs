/*
 * Shows notification sending services in a Syncfusion grid that can be paged, filtered, sorted and
 * resized, with rows loaded over OData v4 from the configured API. BuildRenderTree opens the grid
 * and hands its content to BuildGridContent. That method adds the page and filter settings, the
 * event hooks, the data manager and the columns built by BuildColumns. Two row templates draw the
 * active-state badge and a link to the service's templates. OnInitializedAsync sets ApiUrl before
 * the first render, so the data manager gets the full endpoint; the grid and data manager
 * references are stored in members inherited from BaseGridComponent.
 */
using B2BAdmin.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.ConfigSettings
{
    [Authorize]
    public class NotificationSendingServicesGrid : BaseGridComponent<NotificationSendingService>
    {
        /// <summary>
        /// Supplies the localized header texts, badge labels and link tooltip used by the columns
        /// and templates.
        /// </summary>
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        /// <summary>
        /// Read once, in OnInitializedAsync, for the BasePath that prefixes the API route.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<NotificationSendingService>>(0);
            builder.AddAttribute(1, "ID", "NotificationSendingServiceGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Width", "100%");
            // Passing the method as a RenderFragment lets the grid build its child content in its
            // own builder, so sequence numbers restart at 0 there.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildGridContent);
            // The capture runs after the grid renders, so Grid is unset until the first render
            // finishes.
            builder.AddComponentReferenceCapture(8, value => Grid = (SfGrid<NotificationSendingService>)value);
            builder.CloseComponent();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPageSettings>(0);
            builder.AddAttribute(1, "PageSizes", (object)DefaultPageSizes);
            builder.AddAttribute(2, "PageSize", DefaultPageSize);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(3);
            builder.AddAttribute(4, "Type", DefaultFilterMenu);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<NotificationSendingService>>(5);
            // Both handlers are generic methods inherited from the base component and are bound to
            // this instance so the component re-renders after they run.
            builder.AddAttribute(6, "OnActionFailure",
                EventCallback.Factory.Create<FailureEventArgs>(this, OnGridFail<NotificationSendingService>));
            builder.AddAttribute(7, "OnActionComplete",
                EventCallback.Factory.Create<ActionEventArgs<NotificationSendingService>>(this, OnGridSuccess<NotificationSendingService>));
            builder.CloseComponent();

            builder.OpenComponent<SfDataManager>(8);
            // HeaderData goes with every request the data manager sends to ApiUrl.
            builder.AddAttribute(9, "Headers", HeaderData);
            builder.AddAttribute(10, "Url", ApiUrl);
            builder.AddAttribute(11, "Adaptor", Adaptors.ODataV4Adaptor);
            builder.AddComponentReferenceCapture(12, value => dm = (SfDataManager)value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(13);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            // The uid column is the row key the grid uses to tell records apart; Visible false and
            // width 0 keep it off screen.
            builder.AddAttribute(1, "Field", "uid");
            builder.AddAttribute(2, "IsPrimaryKey", true);
            builder.AddAttribute(3, "Visible", false);
            builder.AddAttribute(4, "Width", "0");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(5);
            builder.AddAttribute(6, "Field", "name");
            builder.AddAttribute(7, "Type", ColumnType.String);
            builder.AddAttribute(8, "HeaderText", Local["NotificationSendingService_Name"].Value);
            builder.AddAttribute(9, "Width", "50");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddAttribute(11, "Field", "active");
            builder.AddAttribute(12, "HeaderText", Local["NotificationSendingService_Active"].Value);
            builder.AddAttribute(13, "Width", "20");
            // Uses a template so the boolean shows as a labelled badge instead of raw true or
            // false.
            builder.AddAttribute(14, "Template", (RenderFragment<object>)ActiveTemplate);
            builder.CloseComponent();

            // This action column has no Field, so it binds to no data, and filtering is turned off
            // for it.
            builder.OpenComponent<GridColumn>(15);
            builder.AddAttribute(16, "TextAlign", TextAlign.Right);
            builder.AddAttribute(17, "AllowFiltering", false);
            builder.AddAttribute(18, "Width", "10");
            builder.AddAttribute(19, "Template", (RenderFragment<object>)NavigateTemplate);
            builder.CloseComponent();
        }

        private RenderFragment ActiveTemplate(object context) => builder =>
        {
            // The grid passes each row's record as object, so it is cast back to read its
            // properties.
            var service = context as NotificationSendingService;
            if (service.active)
            {
                // The two branches use different sequence numbers (0 to 2 against 3 to 5), so the
                // diff treats the success and danger badges as separate elements when a row's
                // state changes.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "badge badge-pill badge-light-success mr-1 mb-1");
                builder.AddContent(2, Local["NotificationSendingService_Active"].Value);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "badge badge-pill badge-light-danger mr-1 mb-1");
                builder.AddContent(5, Local["NotificationSendingService_NotActive"].Value);
                builder.CloseElement();
            }
        };

        private RenderFragment NavigateTemplate(object context) => builder =>
        {
            var service = context as NotificationSendingService;
            builder.OpenComponent<NavLink>(0);
            // The link target is /NotificationTemplates/ followed by the row's uid as text.
            builder.AddAttribute(1, "href", "/NotificationTemplates/" + service.uid.ToString());
            builder.AddAttribute(2, "class", "badge-circle badge-circle-light-secondary font-medium-1");
            builder.AddAttribute(3, "title", Local["NotificationSendingService_NavigateToTemplates"].Value);
            // The icon is added as raw markup inside the NavLink, so the link shows only the icon,
            // with the tooltip as its text.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(icon =>
                icon.AddMarkupContent(0, "<i class=\"bx bxs-navigation\"></i>")));
            builder.CloseComponent();
        };

        protected override async Task OnInitializedAsync()
        {
            // The base initialization is awaited first, so it has finished before ApiUrl is
            // assigned.
            await base.OnInitializedAsync();
            // BasePath is joined directly with no separator, so it must end with a slash; a
            // BasePath of /admin/ gives /admin/api/NotificationSendingServices.
            ApiUrl = Configuration["BasePath"] + "api/NotificationSendingServices";
        }
    }
}
