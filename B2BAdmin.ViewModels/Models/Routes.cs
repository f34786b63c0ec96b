using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>A delivery route driven by a user.</summary>
    public class Route
    {
        [Key]
        public Guid uid { get; set; }
        public string name { get; set; }
        public Guid? current_user_uid { get; set; }
        public User User { get; set; }
        public DateTime create_date { get; set; }
        public bool active { get; set; }
    }

    /// <summary>A client on a route, in route order.</summary>
    public class RouteClient
    {
        [Key]
        public Guid uid { get; set; }
        public Guid client_uid { get; set; }
        public Client Client { get; set; }
        public int? order { get; set; }
        public bool active { get; set; }
    }
}
