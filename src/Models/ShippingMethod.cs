namespace B2BAdmin50.Models
{
    /// <summary>The row type of the shipping method details page: a shipping method.</summary>
    public class ShippingMethod : B2BAdmin.ViewModels.ShippingMethodModel
    {
    }
}
