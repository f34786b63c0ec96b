using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>A client (customer) row.</summary>
    public class Client
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public string external_uid { get; set; }
        public string giro { get; set; }
        public string textField { get; set; }
    }

    /// <summary>A client group, picked in the client form and on disclaimers.</summary>
    public class ClientGroup
    {
        [Key]
        public Guid uid { get; set; }
        public string GroupName { get; set; }
    }

    /// <summary>A delivery address of a client.</summary>
    public class ClientDirrection
    {
        [Key]
        public Guid uid { get; set; }
        /// <summary>"0" or another address type id, chosen from a drop-down.</summary>
        public string dirrection_type { get; set; }
        public string dirrection { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string street { get; set; }
        public string street_number { get; set; }
        public string street_subnumber { get; set; }
        public string zip { get; set; }
        public string pak { get; set; }
        public bool? validated_address { get; set; }
    }

    /// <summary>A location of a client: listed on its card and shown as a pin on the daily map.</summary>
    public class ClientLocation
    {
        [Key]
        public Guid Uid { get; set; }
        public Guid ClientUid { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>A type of client comment (tab in the communications panel).</summary>
    public class ClientCommentType
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
    }

    /// <summary>The API key of a client.</summary>
    public class ApiKey
    {
        public string api_key { get; set; }
        public bool? active { get; set; }
    }

    /// <summary>One call made with a client's API key.</summary>
    public class ApiKeyCall
    {
        [Key]
        public Guid uid { get; set; }
        public ApiKey api_key { get; set; }
        public DateTime create_date { get; set; }
        public string url { get; set; }
    }

    /// <summary>Bonus target of a client in a period (view, keyed by client name and start).</summary>
    public class FceBonusesPerClientView
    {
        [Key]
        public string Name { get; set; }
        [Key]
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Target { get; set; }
        public decimal Total { get; set; }
        public decimal Bonus { get; set; }
    }

    /// <summary>A disclaimer shown to a client or a client group.</summary>
    public class Disclaimer
    {
        [Key]
        public Guid uid { get; set; }
        public Guid? child_client_uid { get; set; }
        public Client ChildClient { get; set; }
        public Guid? client_group_uid { get; set; }
        public ClientGroup ClientGroup { get; set; }
        public string text { get; set; }
        public DateTime valid_from { get; set; }
    }

    /// <summary>A platform user; a salesperson's last GPS position goes to the live map's markers (ReadMarkerts).</summary>
    public class User
    {
        [Key]
        public Guid uid { get; set; }
        public string Name { get; set; }
        public double? last_latitude { get; set; }
        public double? last_longitude { get; set; }
    }
}
