// Stand-in for Syncfusion.XlsIO (not served by any registry): the members that
// ExcelDataUploader.OnDownloadClick uses to write a workbook, writing a real .xlsx through ClosedXML.
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Excel97to2003, Excel2007, Excel2010, Excel2013, Excel2016, Xlsx }

    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Create(int worksheets);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        void SaveAs(Stream stream);
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        /// <summary>Cells by address: <c>worksheet.Range["A2"]</c>.</summary>
        IRange Range { get; }
    }

    public interface IRange
    {
        IRange this[string address] { get; }
        string Value { get; set; }
    }

    public class ExcelEngine : IApplication, IWorkbooks
    {
        public IApplication Excel => this;
        /// <summary>
        /// Stored but ignored: SaveAs always writes an .xlsx file through ClosedXML, whereas a
        /// Syncfusion workbook follows the version chosen, such as Excel97to2003.
        /// </summary>
        ExcelVersion IApplication.DefaultVersion { get; set; } = ExcelVersion.Xlsx;
        IWorkbooks IApplication.Workbooks => this;
        IWorkbook IWorkbooks.Create(int worksheets) => new Workbook(worksheets);

        private sealed class Workbook : IWorkbook, IWorksheets
        {
            private readonly XLWorkbook book = new();
            public Workbook(int count)
            {
                for (var i = 1; i <= Math.Max(1, count); i++) book.Worksheets.Add("Sheet" + i);
            }
            public IWorksheets Worksheets => this;
            public IWorksheet this[int index] => new Worksheet(book.Worksheet(index + 1));
            public void SaveAs(Stream stream) => book.SaveAs(stream);
        }

        private sealed class Worksheet : IWorksheet
        {
            private readonly IXLWorksheet sheet;
            public Worksheet(IXLWorksheet sheet) => this.sheet = sheet;
            public IRange Range => new Cells(sheet, null);
        }

        private sealed class Cells : IRange
        {
            private readonly IXLWorksheet sheet;
            private readonly string address;
            public Cells(IXLWorksheet sheet, string address) { this.sheet = sheet; this.address = address; }
            public IRange this[string cellAddress] => new Cells(sheet, cellAddress);
            public string Value
            {
                get => sheet.Cell(address).GetString();
                set => sheet.Cell(address).Value = value;
            }
        }
    }
}
