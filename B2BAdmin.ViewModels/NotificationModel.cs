namespace B2BAdmin.ViewModels
{
    /// <summary>A notification for the signed-in user; Subject and Message are resource keys.</summary>
    public class NotificationModel
    {
        public Guid Uid { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string Content { get; set; }
        public DateTime CreateDate { get; set; }
        public Guid? UserUid { get; set; }
    }

    public class PushNotificationModel
    {
    }
}
