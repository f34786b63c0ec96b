/*
 * Holds the state of the new-discount wizard and reports every change to it. Scalar properties go
 * through Set, which raises nothing when the value is unchanged. ProductList forwards its
 * collection's own changes, so adding or removing a product raises the same events as replacing
 * the list. CopyFrom restores a stored draft into the existing instance, so subscribers stay
 * attached, and IsDefault tells whether the wizard is still untouched.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using B2BAdmin.Models;

namespace B2BAdmin.ViewModels
{
    /// <summary>Who may use a discount; the options of the discount wizard, in their order.</summary>
    public enum DiscountUsageType
    {
        /// <summary>
        /// This first member has the value 0, which IsDefault compares against default. Picking it
        /// and nothing else therefore leaves the model counted as untouched.
        /// </summary>
        OnlyRegisteredB2CUsers,
        AllB2CUsers,
        OnlyB2BClients,
        SelectedClients,
    }

    /// <summary>
    /// The data of the new-discount wizard. It is shared by all steps, which listen to
    /// PropertyChanged; every change also raises DataChanged, on which the page stores a draft.
    /// </summary>
    public class CreateDiscountWizardModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action DataChanged;

        private string campaignName;
        private Guid selectedCampaignId;
        private DiscountUsageType discountUsageTypeId;
        private bool selectAllProducts;
        private List<GuidNameModel> addedClients = new List<GuidNameModel>();
        private ObservableCollection<SalesItem> productList;

        public CreateDiscountWizardModel()
        {
            ProductList = new ObservableCollection<SalesItem>();
        }

        public string CampaignName
        {
            get => campaignName;
            set => Set(ref campaignName, value);
        }

        public Guid SelectedCampaignId
        {
            get => selectedCampaignId;
            set => Set(ref selectedCampaignId, value);
        }

        public DiscountUsageType DiscountUsageTypeId
        {
            get => discountUsageTypeId;
            set => Set(ref discountUsageTypeId, value);
        }

        public bool SelectAllProducts
        {
            get => selectAllProducts;
            set => Set(ref selectAllProducts, value);
        }

        /// <summary>
        /// Only replacing the list raises events. Adding to or removing from the current list in
        /// place notifies no one.
        /// </summary>
        public List<GuidNameModel> AddedClients
        {
            get => addedClients;
            set => Set(ref addedClients, value);
        }

        public ObservableCollection<SalesItem> ProductList
        {
            get => productList;
            set
            {
                // Detaching from the old collection first stops a replaced list from still raising
                // ProductList changes on this model. The setter has no equality check, so
                // assigning even the same instance raises both events.
                if (productList != null)
                    productList.CollectionChanged -= OnProductListChanged;
                productList = value;
                if (productList != null)
                    productList.CollectionChanged += OnProductListChanged;
                Changed();
            }
        }

        /// <summary>Takes over every value of <paramref name="other"/>, keeping this instance.</summary>
        public void CopyFrom(CreateDiscountWizardModel other)
        {
            if (other == null)
                return;
            // Each assignment raises its own events, so one copy can fire DataChanged several
            // times. AddedClients and ProductList always fire, because fresh copies are never
            // reference-equal to the current lists. The copies also keep the two models from
            // sharing lists, and a null list in other becomes an empty one.
            CampaignName = other.CampaignName;
            SelectedCampaignId = other.SelectedCampaignId;
            DiscountUsageTypeId = other.DiscountUsageTypeId;
            SelectAllProducts = other.SelectAllProducts;
            AddedClients = new List<GuidNameModel>(other.AddedClients ?? new List<GuidNameModel>());
            ProductList = new ObservableCollection<SalesItem>(other.ProductList ?? new ObservableCollection<SalesItem>());
        }

        /// <summary>Whether nothing was entered yet (all values as in a new model).</summary>
        public bool IsDefault()
        {
            return string.IsNullOrEmpty(CampaignName)
                && SelectedCampaignId == Guid.Empty
                && DiscountUsageTypeId == default
                && !SelectAllProducts
                && (AddedClients == null || AddedClients.Count == 0)
                && (ProductList == null || ProductList.Count == 0);
        }

        private void OnProductListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed(nameof(ProductList));
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            Changed(propertyName);
        }

        private void Changed([CallerMemberName] string propertyName = null)
        {
            // PropertyChanged goes out before DataChanged, so listening steps see the new value
            // before DataChanged handlers run.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            DataChanged?.Invoke();
        }
    }
}
