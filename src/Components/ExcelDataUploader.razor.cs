/*
 * Sends each spreadsheet picked in the Syncfusion uploader to UploadUri as multipart form data
 * with tokenString, and reads back a FileUploadResult that lists the identifiers and uids the
 * server did not match. OnChange keeps the spinner running for the whole batch and sets
 * ErrorMessage when an upload fails. It stores the two lists, picks FinishedMessage and shows or
 * hides the not-found list through an inline style, then hands the result to UploadFinished.
 * OnDownloadClick later turns the stored identifiers into a workbook the browser downloads. Reset
 * empties both lists and the uploader.
 */
#pragma warning disable BL0006 // Do not use RenderTree types
using B2BAdmin.ViewModels;
using B2BAdmin50.Helpers;
using B2BAdmin50.Localization;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;
using Syncfusion.Blazor.Spinner;
using System.Net.Http.Headers;
using Syncfusion.Blazor.Lists;
using Syncfusion.XlsIO;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class ExcelDataUploader : BaseComponent
    {
        /// <summary>
        /// Filled by the component reference in the markup; Reset uses it to clear the picked
        /// files.
        /// </summary>
        private SfUploader Uploader;
        [Parameter] public string UploadUri { get; set; }
        [Parameter] public string DeleteUri { get; set; }
        [Parameter] public EventCallback<FileUploadResult> UploadFinished { get; set; }

        /// <summary>
        /// Both lists hold the last successful response and may become null if the response leaves
        /// them out; OnChange and OnDownloadClick allow for that.
        /// </summary>
        private List<Guid> notFoundGuids { get; set; } = new List<Guid>();
        private List<string> notFoundIdentifiers { get; set; } = new List<string>();

        private bool notFoundListVisible { get; set; } = false;

        SfListView<string> ListViewIdents;
        SfListView<Guid> ListViewGuids;

        /// <summary>
        /// Bound as an inline style: an empty string shows the not-found list and "display:none"
        /// hides it.
        /// </summary>
        private string ShowHideListStyle = "";

        private void ShowList()
        {
            ShowHideListStyle = "";
        }

        private void HideList()
        {
            ShowHideListStyle = "display:none";
        }

        /// <summary>
        /// Keeps the not-found list hidden until an upload reports missing items.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            HideList();
            ErrorMessage = "";
        }

        /// <summary>
        /// Swaps in empty lists, so a download after this gives a sheet with no identifiers.
        /// </summary>
        public void Reset()
        {
            notFoundGuids = new List<Guid>();
            notFoundIdentifiers = new List<string>();
            Uploader.ClearAllAsync();
        }

        /// <summary>
        /// Files are handled one after another, so each successful response replaces the lists and
        /// messages set by the one before it.
        /// </summary>
        private async Task OnChange(Syncfusion.Blazor.Inputs.UploadChangeEventArgs args)
        {
            this.StartSpinner();
            try
            {
                foreach (var file in args.Files)
                {
                    using var ms = new MemoryStream();
                    // Passing Int64.MaxValue as the maximum size lifts the browser file stream's
                    // default size limit, so the whole file is buffered in memory.
                    await file.File.OpenReadStream(Int64.MaxValue).CopyToAsync(ms);

                    MultipartFormDataContent content = new MultipartFormDataContent();
                    // The part is named upload, with the quotes written into the header, and keeps
                    // the original file name.
                    content.Add(new ByteArrayContent(ms.ToArray()), "\"upload\"", file.FileInfo.Name);

                    var response = await Http.PostAsync(UploadUri, content, tokenString);

                    if (!response.IsSuccessStatusCode)
                    {
                        // A failed response body is read as a serialized Exception, and its
                        // Message is added to the error text; the loop then goes on to the next
                        // file.
                        Exception result = await response.Content.ReadFromJsonAsync<Exception>();
                        ErrorMessage = "Došlo je do greške " + result.Message;
                        this.StopSpinner();
                    }
                    else
                    {
                        FileUploadResult result = await response.Content.ReadFromJsonAsync<FileUploadResult>();

                        notFoundIdentifiers = result.notFoundIdentifiers;
                        notFoundGuids = result.notFoundUids;

                        // The list is shown when either list has entries and hidden only when both
                        // are null or empty; for example 0 identifiers and 3 uids still shows it.
                        if(notFoundIdentifiers==null || notFoundIdentifiers.Count==0)
                        {
                            if(notFoundGuids == null || notFoundGuids.Count==0)
                            {
                                HideList();
                                FinishedMessage = "Svi proizvodi su pronađeni";
                            }
                            else 
                            {
                                FinishedMessage = "Proizvodi koji nisu pronađeni";
                                ShowList();
                            }
                        }
                        else
                        {
                            FinishedMessage = "Proizvodi koji nisu pronađeni";
                            ShowList();
                        }

                        // The parent gets the whole result after the messages are set, and the
                        // spinner stops only once the callback has finished.
                        await UploadFinished.InvokeAsync(result);
                        this.StopSpinner();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorMessage ="Došlo je do greške";
                this.StopSpinner();
            }

        }

        /// <summary>
        /// For each removed file, deletes a file with the same name in the relative folder
        /// "rootPath" if one exists there.
        /// </summary>
        private void OnRemove(RemovingEventArgs args)
        {
            foreach (Syncfusion.Blazor.Inputs.FileInfo file in args.FilesData)
            {
                if (File.Exists(Path.Combine("rootPath", file.Name)))
                {
                    File.Delete(Path.Combine("rootPath", file.Name));
                }
            }
        }

        private void OnFailure(FailureEventArgs args)
        {
            ErrorMessage = "Došlo je do greške.";
            this.StopSpinner();
        }

        /// <summary>
        /// A finished uploader action clears any earlier error.
        /// </summary>
        private void OnActionComplete(ActionCompleteEventArgs args)
        {
            ErrorMessage = "";
            this.StopSpinner();
        }

        /// <summary>
        /// Summary text shown after an upload: either every product was found, or a heading for the
        /// not-found list.
        /// </summary>
        private string FinishedMessage = "";

        /// <summary>
        /// Builds a one-sheet workbook in Excel 2013 format, writes only the identifiers (not the
        /// uids) and hands the bytes to FileUtils, which uses the JS runtime to download them as
        /// proizvodi.xlsx.
        /// </summary>
        private void OnDownloadClick()
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel; 

            application.DefaultVersion = ExcelVersion.Excel2013; 
 
            //Create a workbook 
            IWorkbook workbook = application.Workbooks.Create(1); 
 
            //The first worksheet object in the worksheets collection is accessed. 
            IWorksheet worksheet = workbook.Worksheets[0]; 
            //Add text to the worksheet 
            int currentRow = 2;
            // Writing starts in column A at row 2, so three identifiers fill A2 to A4; a null list
            // gives an empty sheet.
            foreach (var ident in notFoundIdentifiers ?? new List<string>())
            {
                worksheet.Range["A" + (currentRow).ToString()].Value = ident;
                currentRow++;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                workbook.SaveAs(stream);
                FileUtils.SaveAs(JS, "proizvodi.xlsx", stream.ToArray());
            }  


        }

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
    }
}
