/*
 * Holds the current breadcrumb trail, replaces it whole on each set, and raises OnChange so
 * subscribers can re-render. The trail is null until the first set.
 */
using B2BAdmin50.Models;

namespace B2BAdmin50.Helpers
{
    public class BreadcrumbService: IBreadcrumbService
    {
        private List<BreadcrumbPages> _allPaths { get; set; }

        public void SetBreadcrumbPath(List<BreadcrumbPages> Pages)
        {
            // Stores the caller's list itself, so later edits to that list show through
            // GetBreadcrumbPaths without raising OnChange.
            this._allPaths = Pages;
            this.BreadcrumbDataChanged();
        }

        public List<BreadcrumbPages> GetBreadcrumbPaths()
        {
            return _allPaths;
        }

        public event Action OnChange;

        private void BreadcrumbDataChanged() => OnChange?.Invoke();
    }
}
