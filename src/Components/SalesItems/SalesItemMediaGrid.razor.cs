/*
 * Renders an admin panel for one sales item's media: an uploader that posts files to a media
 * endpoint, and a grid that lists, deletes and reorders the item's images. OnInitializedAsync adds
 * the SalesItemId header, points the grid's data manager at ApiGetUrl and builds SaveUploadUri
 * from the BasePath setting, all before the first render reads them. When a file is selected, the
 * bearer token and item id are attached to that upload request. After a successful upload, and
 * after each move-up or move-down PUT, the grid is refreshed through the captured Grid reference,
 * so it queries the OData endpoint again.
 */
using B2BAdmin.Models;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;

namespace B2BAdmin50.Components.SalesItems
{
    [Authorize]
    public class SalesItemMediaGrid : BaseGridComponent<SalesItemImage>
    {
        /// <summary>
        /// Identifies the sales item whose media is shown; it goes out as the SalesItemId header on
        /// grid queries and as the second extra value with each upload.
        /// </summary>
        [Parameter]
        public Guid SalesItemId { get; set; }

        [Parameter]
        public string UploadMediaUrl { get; set; }

        /// <summary>
        /// OData endpoint the grid reads from; OnInitializedAsync copies it into the inherited
        /// ApiUrl.
        /// </summary>
        [Parameter]
        public string ApiGetUrl { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }


        /// <summary>
        /// Save target for the uploader, set in OnInitializedAsync from the BasePath setting plus
        /// "api/salesitemmedia"; it is null before initialization.
        /// </summary>
        public string SaveUploadUri { get; set; }

        /// <summary>
        /// The tree is built by hand, so every sequence number must stay a constant literal tied to
        /// its source position, because Blazor's diffing matches frames between renders by these
        /// numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mt-1");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row");
            builder.OpenComponent<SfUploader>(10);
            // Sizes are in bytes, so accepted files run from 1 byte up to 100,000,000 bytes (about
            // 100 MB), limited to the listed extensions.
            builder.AddAttribute(11, "AllowedExtensions", ".zip,.xls,.xlsx,.pdf,.jpg,.jpeg,.png,.gif,.webp");
            builder.AddAttribute(12, "MinFileSize", 1d);
            builder.AddAttribute(13, "MaxFileSize", 100000000d);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(uploaderBuilder =>
            {
                uploaderBuilder.OpenComponent<UploaderEvents>(15);
                // FileSelected runs before each upload so credentials can be attached; Success
                // triggers a grid reload so the new file appears.
                uploaderBuilder.AddAttribute(16, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, new Action<SelectedEventArgs>(onFileSelect)));
                uploaderBuilder.AddAttribute(17, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, new Func<Task>(SuccessFileUpload)));
                uploaderBuilder.CloseComponent();

                uploaderBuilder.OpenComponent<UploaderAsyncSettings>(19);
                uploaderBuilder.AddAttribute(20, "SaveUrl", SaveUploadUri);
                uploaderBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row");
            builder.OpenComponent<SfGrid<SalesItemImage>>(24);
            builder.AddAttribute(25, "ID", "SalesItemMediaGrid");
            // Delete is the only toolbar action; with AllowEditing false below, rows can be
            // removed and reordered but not edited in place.
            builder.AddAttribute(26, "Toolbar", (object)new List<string> { "Delete" });
            builder.AddAttribute(27, "AllowSelection", true);
            builder.AddAttribute(28, "AllowResizing", true);
            builder.AddAttribute(29, "AllowPaging", true);
            builder.AddAttribute(30, "AllowFiltering", true);
            builder.AddAttribute(31, "AllowExcelExport", true);
            builder.AddAttribute(32, "AllowSorting", true);
            builder.AddAttribute(33, "Width", "100%");
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<SalesItemImage>>(35);
                gridBuilder.AddAttribute(36, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, new Action<FailureEventArgs>(OnGridFail<SalesItemImage>)));
                gridBuilder.AddAttribute(37, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItemImage>>(this, new Action<ActionEventArgs<SalesItemImage>>(OnGridSuccess<SalesItemImage>)));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEditSettings>(39);
                gridBuilder.AddAttribute(40, "AllowAdding", true);
                gridBuilder.AddAttribute(41, "AllowEditing", false);
                gridBuilder.AddAttribute(42, "AllowDeleting", true);
                gridBuilder.AddAttribute(43, "ShowDeleteConfirmDialog", true);
                gridBuilder.AddAttribute(44, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(46);
                gridBuilder.AddAttribute(47, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(48, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<SfDataManager>(50);
                // The inherited HeaderData dictionary carries SalesItemId, so every grid request
                // tells the endpoint which item's media to return.
                gridBuilder.AddAttribute(51, "Headers", (IDictionary<string, string>)HeaderData);
                gridBuilder.AddAttribute(52, "Url", ApiUrl);
                // The OData v4 adaptor turns paging, sorting and filtering into OData query
                // options on ApiUrl, so this work happens on the server rather than in the
                // browser.
                gridBuilder.AddAttribute(53, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(55);
                gridBuilder.AddAttribute(56, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridSortSettings>(58);
                gridBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(sortBuilder =>
                {
                    sortBuilder.OpenComponent<GridSortColumns>(60);
                    sortBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(sortColumnBuilder =>
                    {
                        sortColumnBuilder.OpenComponent<GridSortColumn>(62);
                        // Initial sort by Order ascending lists images in their stored display
                        // sequence, which MoveUp and MoveDown change.
                        sortColumnBuilder.AddAttribute(63, "Field", "Order");
                        sortColumnBuilder.AddAttribute(64, "Direction", SortDirection.Ascending);
                        sortColumnBuilder.CloseComponent();
                    }));
                    sortBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(66);
                gridBuilder.AddAttribute(67, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    columnBuilder.OpenComponent<GridColumn>(68);
                    // Hidden primary key the grid uses to identify rows, for example when
                    // deleting.
                    columnBuilder.AddAttribute(69, "Field", "uid");
                    columnBuilder.AddAttribute(70, "HeaderText", "Id");
                    columnBuilder.AddAttribute(71, "IsPrimaryKey", true);
                    columnBuilder.AddAttribute(72, "Visible", false);
                    columnBuilder.AddAttribute(73, "Width", "10");
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(75);
                    columnBuilder.AddAttribute(76, "Field", "Imagesrc");
                    columnBuilder.AddAttribute(77, "HeaderText", (string)Local["SalesItemDetails_Media_Image"]);
                    columnBuilder.AddAttribute(78, "AllowFiltering", false);
                    columnBuilder.AddAttribute(79, "Width", "50");
                    columnBuilder.AddAttribute(80, "Template", (RenderFragment<object>)(context => imageBuilder =>
                    {
                        // The template context is the row's data item; PDFs get a fixed
                        // placeholder picture instead of having their bytes decoded.
                        var image = context as SalesItemImage;
                        if (image.image_type.Contains("pdf"))
                        {
                            imageBuilder.AddMarkupContent(81, "<div class=\"image im\"><img width=\"100\" height=\"100\" src=\"images/pdf_picture.jpg\"></div>");
                            return;
                        }

                        // Builds an inline data URI; for example, image_type "image/png" with
                        // bytes {1, 2, 3} gives "data:image/png;base64,AQID".
                        var source = "data:" + image.image_type + ";base64,";
                        // When image is null the URI ends after "base64," with an empty payload.
                        if (image.image != null)
                        {
                            source += Convert.ToBase64String(image.image, 0, image.image.Length);
                        }

                        imageBuilder.OpenElement(82, "div");
                        imageBuilder.AddAttribute(83, "class", "image im");
                        imageBuilder.OpenElement(84, "img");
                        imageBuilder.AddAttribute(85, "width", "100");
                        imageBuilder.AddAttribute(86, "height", "100");
                        imageBuilder.AddAttribute(87, "src", source);
                        imageBuilder.CloseElement();
                        imageBuilder.CloseElement();
                    }));
                    // An empty filter template shows no filter input for this column, matching
                    // AllowFiltering false above.
                    columnBuilder.AddAttribute(88, "FilterTemplate", (RenderFragment<object>)(context => filterBuilder => { }));
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(90);
                    columnBuilder.AddAttribute(91, "Field", "TYPE");
                    columnBuilder.AddAttribute(92, "HeaderText", (string)Local["SalesItemDetails_Media_Type"]);
                    columnBuilder.AddAttribute(93, "Width", "15");
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(95);
                    columnBuilder.AddAttribute(96, "Field", "order");
                    columnBuilder.AddAttribute(97, "HeaderText", (string)Local["SalesItemDetails_Media_Order"]);
                    columnBuilder.AddAttribute(98, "Width", "20");
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(100);
                    columnBuilder.AddAttribute(101, "Width", "5");
                    // Unbound column holding per-row up and down buttons that change the image
                    // order.
                    columnBuilder.AddAttribute(102, "Template", (RenderFragment<object>)(context => orderBuilder =>
                    {
                        var item = context as SalesItemImage;
                        orderBuilder.OpenElement(103, "div");
                        orderBuilder.AddAttribute(104, "class", "d-flex justify-content-between");
                        orderBuilder.OpenElement(105, "button");
                        orderBuilder.AddAttribute(106, "class", "bx bx-upvote");
                        // Each lambda captures the row it was rendered for, so a click sends that
                        // exact row.
                        orderBuilder.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveUp(item)));
                        orderBuilder.CloseElement();
                        orderBuilder.OpenElement(109, "button");
                        orderBuilder.AddAttribute(110, "class", "bx bx-downvote");
                        orderBuilder.AddAttribute(111, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveDown(item)));
                        orderBuilder.CloseElement();
                        orderBuilder.CloseElement();
                    }));
                    columnBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance in the inherited Grid so MoveUp, MoveDown and
            // SuccessFileUpload can call Refresh on it.
            builder.AddComponentReferenceCapture(112, value => Grid = (SfGrid<SalesItemImage>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs once per component instance and before the first render, so the header, data URL
        /// and upload URL are in place when BuildRenderTree first reads them.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Adds the item id under the key SalesItemId once, during initialization.
            HeaderData.Add("SalesItemId", SalesItemId.ToString());
            ApiUrl = ApiGetUrl;

            SaveUploadUri = Configuration["BasePath"] + "api/salesitemmedia";

        }

        private async Task MoveUp(SalesItemImage item)
        {

            // The move direction is in the route: -1 here and 1 in MoveDown; the whole row is
            // serialized as the JSON body.
            var Url = Configuration["BasePath"] + "api/SalesItemImageOrder/-1";

            // The response is not inspected; the refresh below runs either way and shows whatever
            // order the server now returns.
            await Http.PutAsJsonAsync(Url, item, tokenString);

            // Reloading through the data manager re-applies the Order sort, so the moved row shows
            // in its new position.
            await Grid.Refresh();
        }

        private async Task MoveDown(SalesItemImage item)
        {
            var Url = Configuration["BasePath"] + "api/SalesItemImageOrder/1";

            await Http.PutAsJsonAsync(Url, item, tokenString);

            await Grid.Refresh();
        }

        public void onFileSelect(SelectedEventArgs args)
        {
            // Replaces this upload's extra request data with two values, the bearer token string
            // and the item id, each wrapped in Extra, whose only property is Stp.
            args.CurrentRequest = new List<object>
            {
                new Extra<string>($"bearer {tokenString}"),
                // Extra parameter
                new Extra<string>(SalesItemId.ToString())
            };
        }
        /// <summary>
        /// Writes a console message and then reloads the grid so the newly uploaded file is listed.
        /// </summary>
        public virtual async Task SuccessFileUpload()
        {
            Console.WriteLine("success file upload");
            Grid.Refresh();
        }


    }



    /// <summary>
    /// Generic holder for a single value in Stp, used to shape the extra values attached to an
    /// upload request.
    /// </summary>
    class Extra<T>
    {
        public T Stp { get; set; }


        public Extra(T stp)
        {
            Stp = stp;

        }
    }




}
