using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>An event a notification template is sent on.</summary>
    public class NotificationEvent
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
    }

    /// <summary>A service that sends notifications (mail, SMS, ...).</summary>
    public class NotificationSendingService
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
        public bool active { get; set; }
    }

    /// <summary>A notification template with its event and sending service.</summary>
    public class NotificationTemplate
    {
        public Guid uid { get; set; }
        public NotificationEvent NotificationEvent { get; set; }
        public NotificationSendingService NotificationSendingService { get; set; }
    }
}
