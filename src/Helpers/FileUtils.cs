/*
 * Extension on IJSRuntime that Base64-encodes the bytes and passes them, with the file name, to
 * the JavaScript function "saveAsFile", which the page must define.
 */
using Microsoft.JSInterop;

using System;
using System.Threading.Tasks;

namespace B2BAdmin50.Helpers
{
    public static class FileUtils
    {
        public static ValueTask<object> SaveAs(this IJSRuntime js, string filename, byte[] data) =>
            js.InvokeAsync<object>(
                "saveAsFile",
                filename,
                Convert.ToBase64String(data));
    }
}
