/*
 * Defines a shared breadcrumb path with a setter, a getter and an OnChange notification event.
 */
using B2BAdmin50.Models;

namespace B2BAdmin50.Helpers
{
    public interface IBreadcrumbService
    {
        void SetBreadcrumbPath(List<BreadcrumbPages> Pages);
        List<BreadcrumbPages> GetBreadcrumbPaths();

        event Action OnChange;
    }
}
