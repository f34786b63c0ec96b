/*
 * Row shapes for shipping settings, with no behaviour: a warehouse keyed by its external id
 * string, and a price range tied to a shipping method and a currency through Guid columns.
 */
using System.ComponentModel.DataAnnotations;

namespace B2BAdmin.Models
{
    /// <summary>A warehouse a shipping method is offered from.</summary>
    public class Warehouse
    {
        /// <summary>
        /// The key is the external id string, not a Guid, so no two warehouse rows can share one
        /// ExternalWarehouseID.
        /// </summary>
        [Key]
        public string ExternalWarehouseID { get; set; }
        public string name { get; set; }
    }

    /// <summary>A price range of a shipping method.</summary>
    public class ShippingMethodPriceRange
    {
        [Key]
        public Guid uid { get; set; }
        public Guid currency_uid { get; set; }
        public Guid terms_shipping_method_uid { get; set; }
        public decimal from { get; set; }
        public decimal to { get; set; }
        public decimal price { get; set; }
        public decimal base_price { get; set; }
        public bool active { get; set; }
        public string tag { get; set; }
        public decimal discount { get; set; }
        public decimal discount_threshold { get; set; }
    }
}
