/*
 * Plain data classes for the admin settings pages: a CMS page path, the book-shop configuration,
 * ERP interface key/value rows and the interface configuration, notification templates, payment
 * and shipping methods, and the platform settings. The classes hold no logic and do not refer to
 * one another. They are linked only through Guid fields such as ApplicationId, EventUid or
 * SendingServiceUid, and several keep a name field beside the Guid for display. DataAnnotations
 * marks identity properties with [Key] and the fields that form validation must check with
 * [Required]. Every other field is unchecked, so null or empty values pass through as they are.
 */
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A page (path) of a web application managed in the CMS.</summary>
    public class AspnetPathModel
    {
        /// <summary>
        /// [Key] marks PathId as the identity of a path record; ApplicationId and ApplicationName
        /// only name the owning application and nothing here checks that they agree.
        /// </summary>
        [Key]
        public Guid PathId { get; set; }
        public Guid ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// [Required] makes DataAnnotations validation fail when PageName is null, empty or only
        /// white space, so a path cannot pass validation without a page name; Path itself has no
        /// such rule.
        /// </summary>
        [Required]
        public string PageName { get; set; }
        public string CustomRedirect { get; set; }
        public string OrderNo { get; set; }
        public bool VisibleInMenu { get; set; }
        public string MasterTemplate { get; set; }
        public string SearchTitle { get; set; }
        public string TitleFormat { get; set; }
        public string Description { get; set; }
        public bool AnonymousAccess { get; set; }
        public bool CanCache { get; set; }
    }

    /// <summary>The book-shop configuration of an application.</summary>
    public class BSConfigModel
    {
        /// <summary>
        /// Uid is the record identity; ApplicationId ties the configuration to one application.
        /// </summary>
        [Key]
        public Guid Uid { get; set; }
        public Guid ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        /// <summary>
        /// Nullable, so a configuration can exist with no client linked; BookPerPageCount beside it
        /// is a decimal with no range check.
        /// </summary>
        public Guid? ClientUid { get; set; }
        public decimal BookPerPageCount { get; set; }
        public string CommentMail { get; set; }
        public string DefaultCountry { get; set; }
        public string DisabledBasketMessage { get; set; }
        public string ForgotPasswordMailSubject { get; set; }
        public string ForgotPasswordMailText { get; set; }
        public bool IsBasketActive { get; set; }
        /// <summary>
        /// A non-nullable DateTime: when never set it holds DateTime.MinValue rather than null, so
        /// the model cannot tell "no import yet" apart from that explicit date.
        /// </summary>
        public DateTime LastClientImportDate { get; set; }
        public string NewUserFromMail { get; set; }
        public string NewUserMailText { get; set; }
        public string NoBookMessage { get; set; }
        public string OrderedBccMail { get; set; }
        public string OrderedFromMail { get; set; }
        public string OrderedMailText { get; set; }
        public string OrderPaymentDeclinedBody { get; set; }
        public string OrderPaymentDeclinedSubject { get; set; }
        public string OrderSentFromMail { get; set; }
        public string OrderSentMailText { get; set; }
        public bool ShowEditorNameInBasket { get; set; }
        public bool UseWebStock { get; set; }
    }

    /// <summary>A key/value setting of the ERP interface.</summary>
    public class InterfaceConfigModel
    {
        /// <summary>
        /// [Key] marks Uid as the identity of one key/value row.
        /// </summary>
        [Key]
        public Guid Uid { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Like LastClientImportDate, CreateDate holds DateTime.MinValue when it is not filled.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public bool Active { get; set; }
        // The Calculus configuration page shows the same rows under these names.
        public string configKey { get; set; }
        public string configValue { get; set; }
        public bool isActive { get; set; }
        /// <summary>
        /// Order is an int, so rows whose order was never set all hold 0.
        /// </summary>
        public int Order { get; set; }
    }

    /// <summary>The Calculus ERP interface configuration.</summary>
    public class InterfaceConfigurationModel
    {
        /// <summary>
        /// No [Key] and no validation attributes: the interface configuration is a single object,
        /// not a list of rows. Warehouses and PriceLists stay null unless filled, so readers must
        /// allow for null.
        /// </summary>
        public string Url { get; set; }
        public List<string> Warehouses { get; set; }
        /// <summary>
        /// B2BPriceList and B2CPriceList are single strings kept apart from the PriceLists list;
        /// nothing here checks that they appear in it.
        /// </summary>
        public string B2BPriceList { get; set; }
        public string B2CPriceList { get; set; }
        public List<string> PriceLists { get; set; }
        public bool SyncAttributes { get; set; }
        public bool StockByWarehouses { get; set; }
        public string MasterSalesItemAttribute { get; set; }
        public string OrderDocument { get; set; }
    }

    /// <summary>A notification template with the names of its event and sending service.</summary>
    public class NotificationTemplateModel
    {
        [Key]
        public Guid Uid { get; set; }
        /// <summary>
        /// [Required] on a Guid? fails validation while no event is chosen (null); on a plain Guid
        /// it could never fail, since a value type is never null. SendingServiceUid follows the
        /// same rule.
        /// </summary>
        [Required]
        public Guid? EventUid { get; set; }
        /// <summary>
        /// EventName and SendingServiceName are display text beside the two uids and carry no
        /// validation.
        /// </summary>
        public string EventName { get; set; }
        [Required]
        public Guid? SendingServiceUid { get; set; }
        public string SendingServiceName { get; set; }
        public string Template { get; set; }
    }

    /// <summary>A payment method.</summary>
    public class PaymentMethodModel
    {
        /// <summary>
        /// [Key] marks Uid as identity; Order and isActive are plain fields, and DiscountValue is a
        /// decimal with no range check.
        /// </summary>
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ExternalPaymentProcessor { get; set; }
        public int Order { get; set; }
        public bool isActive { get; set; }
        public decimal DiscountValue { get; set; }
        /// <summary>
        /// ShowForClient and ShowForPerson are independent flags, so a method may be set for both,
        /// one or neither.
        /// </summary>
        public bool ShowForClient { get; set; }
        public bool ShowForPerson { get; set; }
    }

    /// <summary>A shipping method.</summary>
    public class ShippingMethodModel
    {
        /// <summary>
        /// Only identity, name and description: no order or active flag as in PaymentMethodModel.
        /// </summary>
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>The platform (web shop) settings of an application.</summary>
    public class PlatformConfiguration
    {
        /// <summary>
        /// Flat settings object with no [Key] or validation attributes; string fields stay null
        /// when not supplied and int fields default to 0.
        /// </summary>
        public string DefaultLoginRedirectPage { get; set; }
        public string DefaultMobileLoginRedirectPage { get; set; }
        public bool REDIRECT { get; set; }
        public string SiteTemplate { get; set; }
        public string SiteSkin { get; set; }
        public bool ShowOnlyItemsOnStock { get; set; }
        public int MinimumStockToShow { get; set; }
        public bool ShowPropertyOnList { get; set; }
        public bool ActionDiscountInList { get; set; }
        public int listImgSize { get; set; }
        public int detailsImgSize { get; set; }
        public bool ClientAccountMoviements { get; set; }
        /// <summary>';'-separated addresses.</summary>
        public string BCCMail { get; set; }
        /// <summary>';'-separated addresses.</summary>
        public string CCMail { get; set; }
        /// <summary>
        /// MailToCreator and MailToAgent are separate flags; this class does not split or check the
        /// ';'-separated address strings above.
        /// </summary>
        public bool MailToCreator { get; set; }
        public bool MailToAgent { get; set; }
        public string MailBody { get; set; }
        public string MailSubject { get; set; }
        public bool ApplySalesRulesOnlyPuchasePage { get; set; }
        public bool DisclamerForClient { get; set; }
        /// <summary>
        /// MaxDevicesPerUser is an int that defaults to 0 when unset and has no range attribute.
        /// </summary>
        public int MaxDevicesPerUser { get; set; }
        public string MaxDevicesPerUserAlertMail { get; set; }
        public string MaxDevicesPerUserMessage { get; set; }
        public bool LoginNotification { get; set; }
        public string TOMail { get; set; }
        public string LoginNotificationBCCMail { get; set; }
        public bool LoginNotificationMailToAgent { get; set; }
        public string DefaultGroupDescription { get; set; }
        public bool ShowGroupDescriptionOnlyFirstPage { get; set; }
        public string FrontConfigurationSellerman { get; set; }
        public string FrontConfiguration { get; set; }
        public string TitlePrefix { get; set; }
        public bool SEO { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// ExportSalesInterval is an int with no range check and no unit given in this class.
        /// </summary>
        public int ExportSalesInterval { get; set; }
        public string CustomCSS { get; set; }
    }
}
