// Stand-in for Syncfusion.Blazor.Inputs (not served by any registry): text and numeric inputs
// bound both ways, and an uploader that posts each chosen file as multipart to its SaveUrl with
// what the handlers put in CurrentRequest, raising its events; written from the app's callers.
using System.Globalization;
using System.Net.Http.Headers;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// Imitates Syncfusion's input components in this stub. SfTextBox and SfNumericTextBox render a
    /// plain input or textarea and pass the changed text back to the bound value. SfUploader reads
    /// each chosen file into memory and checks its extension and size. It then raises its events
    /// and posts accepted files as multipart to the SaveUrl of a nested UploaderAsyncSettings. That
    /// component and UploaderEvents register themselves on the uploader through the cascading value
    /// it renders.
    /// </summary>
    public enum FloatLabelType { Never, Always, Auto }

    public class SfTextBox : SfInputBase<string>
    {
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Multiline { get; set; }
        [Parameter] public Dictionary<string, object> HtmlAttributes { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object> Attributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, Multiline ? "textarea" : "input");
            builder.AddMultipleAttributes(1, HtmlAttributes);
            builder.AddMultipleAttributes(2, Attributes);
            builder.AddAttribute(3, "class", "e-input e-textbox form-control");
            builder.AddAttribute(4, "placeholder", Placeholder);
            builder.AddAttribute(5, "disabled", !Enabled);
            builder.AddAttribute(6, "value", Value);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value as string)));
            builder.CloseElement();
        }
    }

    public class SfNumericTextBox<TValue> : SfInputBase<TValue>
    {
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public int? Decimals { get; set; }
        /// <summary>
        /// Format is accepted but never applied in this stub, so the value shows as raw invariant
        /// text. Syncfusion's numeric textbox formats the shown value with it, for example "c2" as
        /// currency.
        /// </summary>
        [Parameter] public string Format { get; set; }
        [Parameter] public TValue Min { get; set; }
        [Parameter] public TValue Max { get; set; }

        private static string Text(TValue value) => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "number");
            builder.AddAttribute(2, "class", "e-input e-numerictextbox form-control");
            builder.AddAttribute(3, "placeholder", Placeholder);
            builder.AddAttribute(4, "step", Decimals is { } d ? (d == 0 ? "1" : "0." + new string('0', d - 1) + "1") : "any");
            // Min and Max only become HTML min and max attributes here, and a bound equal to
            // default (0 for numbers) is dropped. Syncfusion's component clamps the value to its
            // bounds, a bound of 0 included.
            if (!EqualityComparer<TValue>.Default.Equals(Min, default)) builder.AddAttribute(5, "min", Text(Min));
            if (!EqualityComparer<TValue>.Default.Equals(Max, default)) builder.AddAttribute(6, "max", Text(Max));
            builder.AddAttribute(7, "value", Text(Value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueTextAsync(e.Value as string)));
            builder.CloseElement();
        }
    }

    /// <summary>A chosen file as the uploader's events describe it.</summary>
    public class FileInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double Size { get; set; }
        /// <summary>The extension without its dot, e.g. "png".</summary>
        public string Type { get; set; }
        /// <summary>The content as a data URL, "data:&lt;mime&gt;;base64,&lt;data&gt;".</summary>
        public object RawFile { get; set; }
        public string Status { get; set; }
    }

    public class UploadFiles
    {
        public IBrowserFile File { get; set; }
        public FileInfo FileInfo { get; set; }
        public MemoryStream Stream { get; set; }
    }

    public class SelectedEventArgs
    {
        public List<FileInfo> FilesData { get; set; }
        /// <summary>Objects whose properties are sent with each file as request headers and form fields.</summary>
        public List<object> CurrentRequest { get; set; }
        public bool Cancel { get; set; }
    }

    public class UploadingEventArgs
    {
        public FileInfo FileData { get; set; }
        public List<object> CurrentRequest { get; set; }
        public bool Cancel { get; set; }
    }

    public class UploadChangeEventArgs
    {
        public List<UploadFiles> Files { get; set; }
    }

    public class SuccessEventArgs
    {
        public FileInfo File { get; set; }
        public string Operation { get; set; }
        public string StatusText { get; set; }
    }

    public class ActionCompleteEventArgs
    {
        public List<FileInfo> FileData { get; set; }
    }

    public class RemovingEventArgs
    {
        public List<FileInfo> FilesData { get; set; }
    }

    public class SfUploader : ComponentBase
    {
        [Inject] private HttpClient Http { get; set; }
        [Parameter] public string AllowedExtensions { get; set; }
        [Parameter] public double MaxFileSize { get; set; } = 30000000;
        [Parameter] public double MinFileSize { get; set; }
        [Parameter] public bool AutoUpload { get; set; } = true;
        /// <summary>true or false (the app also passes the text "false").</summary>
        [Parameter] public object Multiple { get; set; } = true;
        [Parameter] public bool DirectoryUpload { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal UploaderEvents Events { get; set; }
        internal UploaderAsyncSettings AsyncSettings { get; set; }

        private readonly List<(FileInfo Info, byte[] Content, List<object> Request)> pending = new();
        private readonly List<FileInfo> files = new();
        private int inputKey;

        private bool IsMultiple => Multiple is true || (Multiple is string text && bool.TryParse(text, out var on) && on);

        public Task ClearAllAsync()
        {
            files.Clear();
            pending.Clear();
            inputKey++;
            StateHasChanged();
            return Task.CompletedTask;
        }

        private string Invalid(IBrowserFile file)
        {
            var extension = Path.GetExtension(file.Name).ToLowerInvariant();
            var allowed = (AllowedExtensions ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (allowed.Length > 0 && !allowed.Any(a => a.Equals(extension, StringComparison.OrdinalIgnoreCase))) return "File type is not allowed";
            if (file.Size < MinFileSize) return "File size is too small";
            if (file.Size > MaxFileSize) return "File size is too large";
            return null;
        }

        private async Task OnFilesChosen(InputFileChangeEventArgs e)
        {
            var chosen = IsMultiple ? e.GetMultipleFiles(int.MaxValue) : new[] { e.File };
            var selected = new List<UploadFiles>();
            foreach (var file in chosen)
            {
                var info = new FileInfo
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Name = file.Name,
                    Size = file.Size,
                    Type = Path.GetExtension(file.Name).TrimStart('.').ToLowerInvariant(),
                    Status = Invalid(file) ?? "Ready to upload",
                };
                files.Add(info);
                if (info.Status != "Ready to upload") continue;
                using var read = file.OpenReadStream((long)MaxFileSize);
                var stream = new MemoryStream();
                await read.CopyToAsync(stream);
                var content = stream.ToArray();
                stream.Position = 0;
                info.RawFile = $"data:{(string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType)};base64,{Convert.ToBase64String(content)}";
                selected.Add(new UploadFiles { File = file, FileInfo = info, Stream = stream });
            }
            if (selected.Count == 0) return;
            if (Events?.ValueChange.HasDelegate == true) await Events.ValueChange.InvokeAsync(new UploadChangeEventArgs { Files = selected });
            var args = new SelectedEventArgs { FilesData = selected.Select(s => s.FileInfo).ToList(), CurrentRequest = new List<object>() };
            if (Events?.FileSelected.HasDelegate == true) await Events.FileSelected.InvokeAsync(args);
            if (args.Cancel) return;
            pending.AddRange(selected.Select(s => (s.FileInfo, s.Stream.ToArray(), args.CurrentRequest)));
            if (AutoUpload) await UploadAsync();
        }

        /// <summary>Posts each pending file as multipart ("UploadFiles") to SaveUrl, with the CurrentRequest values as headers and form fields.</summary>
        private async Task UploadAsync()
        {
            var done = new List<FileInfo>();
            foreach (var (info, content, request) in pending.ToList())
            {
                pending.RemoveAll(p => p.Info == info);
                var uploading = new UploadingEventArgs { FileData = info, CurrentRequest = request };
                if (Events?.OnUploadStart.HasDelegate == true) await Events.OnUploadStart.InvokeAsync(uploading);
                if (uploading.Cancel) continue;
                done.Add(info);
                if (string.IsNullOrEmpty(AsyncSettings?.SaveUrl)) continue;
                string failure;
                try
                {
                    using var form = new MultipartFormDataContent();
                    using var message = new HttpRequestMessage(HttpMethod.Post, AsyncSettings.SaveUrl) { Content = form };
                    foreach (var (name, value) in Values(uploading.CurrentRequest))
                    {
                        message.Headers.TryAddWithoutValidation(name, value);
                        form.Add(new StringContent(value ?? ""), name);
                    }
                    var file = new ByteArrayContent(content);
                    file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    form.Add(file, "UploadFiles", info.Name);
                    using var response = await Http.SendAsync(message);
                    failure = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception error) when (error is HttpRequestException or InvalidOperationException or TaskCanceledException)
                {
                    failure = error.Message;
                }
                info.Status = failure == null ? "File uploaded successfully" : "File failed to upload";
                if (failure == null && Events?.Success.HasDelegate == true)
                    await Events.Success.InvokeAsync(new SuccessEventArgs { File = info, Operation = "upload", StatusText = info.Status });
                if (failure != null && Events?.OnFailured.HasDelegate == true)
                    await Events.OnFailured.InvokeAsync(new FailureEventArgs { Error = new HttpRequestException($"{info.Name}: {failure}") });
            }
            if (Events?.OnActionComplete.HasDelegate == true) await Events.OnActionComplete.InvokeAsync(new ActionCompleteEventArgs { FileData = done });
            StateHasChanged();
        }

        /// <summary>The public properties of each CurrentRequest object as name/value pairs.</summary>
        private static IEnumerable<(string, string)> Values(IEnumerable<object> request)
            => (request ?? Enumerable.Empty<object>()).Where(o => o != null)
                .SelectMany(o => o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => (p.Name, Convert.ToString(p.GetValue(o), CultureInfo.InvariantCulture))));

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfUploader>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-upload " + CssClass);
            builder.OpenComponent<InputFile>(6);
            builder.SetKey(inputKey);
            builder.AddAttribute(7, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFilesChosen));
            builder.AddAttribute(8, "multiple", IsMultiple);
            builder.AddAttribute(9, "accept", AllowedExtensions);
            builder.AddAttribute(10, "class", "e-file-select form-control");
            builder.CloseComponent();
            // Only an Upload button appears when AutoUpload is off in this stub. Syncfusion also
            // shows a Clear button beside it.
            if (!AutoUpload && pending.Count > 0)
            {
                builder.OpenElement(11, "button");
                builder.AddAttribute(12, "type", "button");
                builder.AddAttribute(13, "class", "e-btn btn btn-sm btn-primary e-file-upload-btn");
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UploadAsync));
                builder.AddContent(15, "Upload");
                builder.CloseElement();
            }
            builder.OpenElement(16, "ul");
            builder.AddAttribute(17, "class", "e-upload-files");
            foreach (var file in files)
            {
                builder.OpenElement(18, "li");
                builder.AddAttribute(19, "class", "e-upload-file-list");
                builder.AddContent(20, $"{file.Name} – {file.Status}");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public class UploaderAsyncSettings : ComponentBase
    {
        [CascadingParameter] private SfUploader Uploader { get; set; }
        [Parameter] public string SaveUrl { get; set; }
        /// <summary>
        /// RemoveUrl is stored but never used in this stub. In Syncfusion, removing an uploaded
        /// file posts a request to this address.
        /// </summary>
        [Parameter] public string RemoveUrl { get; set; }
        protected override void OnParametersSet() { if (Uploader != null) Uploader.AsyncSettings = this; }
    }

    public class UploaderEvents : ComponentBase
    {
        [CascadingParameter] private SfUploader Uploader { get; set; }
        [Parameter] public EventCallback<SelectedEventArgs> FileSelected { get; set; }
        [Parameter] public EventCallback<UploadingEventArgs> OnUploadStart { get; set; }
        [Parameter] public EventCallback<SuccessEventArgs> Success { get; set; }
        [Parameter] public EventCallback<FailureEventArgs> OnFailured { get; set; }
        [Parameter] public EventCallback<ActionCompleteEventArgs> OnActionComplete { get; set; }
        [Parameter] public EventCallback<UploadChangeEventArgs> ValueChange { get; set; }
        protected override void OnParametersSet() { if (Uploader != null) Uploader.Events = this; }

        /// <summary>One caller passes a handler's name as text for OnFailured: that value is left out, as no handler can be found from it.</summary>
        public override Task SetParametersAsync(ParameterView parameters)
        {
            var direct = new Dictionary<string, object>();
            foreach (var parameter in parameters)
            {
                if (parameter.Cascading) Uploader = parameter.Value as SfUploader ?? Uploader;
                else if (!(parameter.Value is string && parameter.Name.Equals(nameof(OnFailured), StringComparison.OrdinalIgnoreCase))) direct[parameter.Name] = parameter.Value;
            }
            return base.SetParametersAsync(ParameterView.FromDictionary(direct));
        }
    }
}
