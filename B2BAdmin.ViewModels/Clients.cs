using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.ViewModels
{
    /// <summary>A client row of the clients list (also used by client pickers).</summary>
    public class ClientsGridModel
    {
        [Key]
        public Guid uid { get; set; }
        public string ExternalUid { get; set; }
        public string Name { get; set; }
        public string GroupName { get; set; }
        public string Contact { get; set; }
        public string Street { get; set; }
        public bool Active { get; set; }
        public bool IsClient { get; set; }
        public bool IsProvider { get; set; }
        public bool IsPartner { get; set; }
        public bool IsPerson { get; set; }
        /// <summary>The list is sorted by it, newest first.</summary>
        public DateTime create_date { get; set; }
    }

    /// <summary>A client's id and name.</summary>
    public class ClientBasicInfoModel
    {
        public Guid Uid { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A client group's id and name.</summary>
    public class ClientGroupBasicInfoModel
    {
        [Key]
        public Guid Uid { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A client as edited in the client form.</summary>
    public class EditClientModel
    {
        public Guid Uid { get; set; }
        [Required]
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Contact { get; set; }
        public Guid? SalesPersonId { get; set; }
        public Guid? ClientGroupId { get; set; }
        public string Giro { get; set; }
        public decimal CurrentDiscount { get; set; }
        public decimal CreditAmount { get; set; }
        public string ExternalId { get; set; }
        public string Domain { get; set; }
        public string PartnerName { get; set; }
        public Guid PartnerClientUid { get; set; }
        public bool IsPerson { get; set; }
        public decimal LoyaltyClientPoints { get; set; }
        public bool IsClient { get; set; }
        public bool IsProvider { get; set; }
        public bool IsPartner { get; set; }
        public bool IsClientTypeSelected { get; set; }
        public byte[] Logo { get; set; }
        public string LogoType { get; set; }
        /// <summary>9 is a client registration waiting for activation.</summary>
        public int ClientType { get; set; }
        public bool CreateUser { get; set; }
        public string Note { get; set; }
    }

    /// <summary>A user of a client.</summary>
    public class ClientUserModel
    {
        [Key]
        public Guid Uid { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        /// <summary>1 B2B customer, 2 sales person, 3 administrator, 4 CRM.</summary>
        public short UserType { get; set; }
        /// <summary>0 is active; 1 and 2 are suspended states that can be activated.</summary>
        public short suspended { get; set; }
    }

    /// <summary>A bonus a client earns on reaching a target in a period.</summary>
    public class ClientTargetBonusModel
    {
        [Key]
        public Guid Uid { get; set; }
        public Guid? ClientUid { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Bonus { get; set; }
        public long Target { get; set; }
        public string TargetType { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>A comment on a client, with its replies.</summary>
    public class ClientCommentModel
    {
        public Guid comment_uid { get; set; }
        public Guid client_uid { get; set; }
        public Guid comment_type_uid { get; set; }
        public string comment_type_name { get; set; }
        public string username { get; set; }
        public DateTime create_date { get; set; }
        public string DecodedComment { get; set; }
        /// <summary>The text of a reply being written to this comment.</summary>
        public string new_replay { get; set; }
        public List<ClientCommentModel> replies { get; set; }
    }

    /// <summary>A new comment, or a reply to one.</summary>
    public class CommentReplyModel
    {
        public Guid ClientId { get; set; }
        public Guid CommentId { get; set; }
        public Guid CommentTypeId { get; set; }
        public Guid UserId { get; set; }
        public string Message { get; set; }
    }

    /// <summary>A client a banner can be shown to.</summary>
    public class ClientForBannerModel
    {
    }
}
