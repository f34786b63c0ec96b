using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A client and its sales total (chart point).</summary>
    public class BestClient
    {
        public string ClientName { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>A sales item bought by a client, by quantity and total (chart point).</summary>
    public class ClientBestSalesItemsModel
    {
        public string SalesItemName { get; set; }
        public decimal Qty { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>A client's revenue in one month of a year.</summary>
    public class ClientThisYearRevenueModel
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public decimal Revenue { get; set; }
    }

    /// <summary>Sales total per sales item author (chart point).</summary>
    public class ReportBySalesItemAutorModel
    {
        public string AutorName { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>Sales total per sales person.</summary>
    public class ReportBySalesPersonModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string SalesPersonName { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>A Power BI report available to a client.</summary>
    public class PowerBIReportByClientModel
    {
        [Key]
        public Guid Id { get; set; }
        public Guid DatasetId { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
    }

    /// <summary>A sales person's visit.</summary>
    public class VisitModel
    {
        public Guid DocumentId { get; set; }
        public DateTime VisitDate { get; set; }
        public string SalesPerson { get; set; }
        /// <summary>Whether a purchase order was made on the visit.</summary>
        public bool Trebovanje { get; set; }
    }

    /// <summary>A sales person in live tracking, with today's totals and last position.</summary>
    public class SellermanReportList
    {
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public decimal TotalSales { get; set; }
        public string CurrencyIso { get; set; }
        public int TotalVisitsDone { get; set; }
        public int TotalVisitsPlan { get; set; }
        public double? last_latitude { get; set; }
        public double? last_longitude { get; set; }
    }
}
