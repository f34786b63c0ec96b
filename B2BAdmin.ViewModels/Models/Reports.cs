namespace B2BAdmin.Models
{
    /// <summary>One order of the day, in the daily sales report.</summary>
    public class DailySales
    {
        public string client_name { get; set; }
        public DateTime create_date { get; set; }
        public decimal total_order { get; set; }
        public string create_user_name { get; set; }
        public string application_name { get; set; }
        public bool is_seller { get; set; }
    }

    /// <summary>A seller's visit to a client, with its orders and invoices.</summary>
    public class DocumentAnswerClient
    {
        public string client_name { get; set; }
        public string client_address { get; set; }
        public DateTime start_date { get; set; }
        public DateTime? end_date { get; set; }
        public bool InCalendar { get; set; }
        public Guid? order_document_uid { get; set; }
        public int? total_orders { get; set; }
        public decimal? total_orders_sum { get; set; }
        public decimal? total_invoices_sum { get; set; }
        public Guid questionnaire_answer_uid { get; set; }
    }

    /// <summary>A seller's daily review.</summary>
    public class SellersReview
    {
        public string seller_name { get; set; }
        public DateTime date { get; set; }
        public string review { get; set; }
        public int calendar_total { get; set; }
        public int visit_count { get; set; }
        public int order_count { get; set; }
    }

    /// <summary>An answered questionnaire (one visit).</summary>
    public class QuestionnaireAnswer
    {
        public Guid user_uid { get; set; }
        public string username { get; set; }
        public DateTime date { get; set; }
        public string client_name { get; set; }
        public string client_address { get; set; }
        public DateTime start_visit { get; set; }
        public DateTime? end_visit { get; set; }
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public List<QuestionnaireAnswerQuestion> QuestionnaireAnswerQuestions { get; set; }
    }

    /// <summary>The answer to one question; value is JSON whose shape depends on the question type.</summary>
    public class QuestionnaireAnswerQuestion
    {
        public QuestionnaireQuestion QuestionnaireQuestion { get; set; }
        public string value { get; set; }
    }

    /// <summary>A question of a questionnaire.</summary>
    public class QuestionnaireQuestion
    {
        public string group { get; set; }
        /// <summary>"MEMO", "IMAGES" or "MULTICHOICE".</summary>
        public string type { get; set; }
        public string title { get; set; }
        /// <summary>JSON with the choices of a MULTICHOICE question.</summary>
        public string options { get; set; }
        public int sort_order { get; set; }
    }

    /// <summary>A question shown in a visit report; the report pages implement it per answer kind.</summary>
    public interface IVisitClientScenarioQuestion
    {
    }

    /// <summary>A stored file.</summary>
    public class UploadedFile
    {
        public byte[] FileContents { get; set; }
    }
}
