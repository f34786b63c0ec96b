/*
 * Defines shared menu state: a section list, a selected section index, and an OnChange event that
 * NavigationMenu subscribes to.
 */
using B2BAdmin50.Models;

namespace B2BAdmin50.Helpers
{
    public interface IMenuService
    {
        void AddMenuSections(MenuSection Section);
        List<MenuSection> GetMenuSections();
        void SelectSection(int Id);
        int GetSelectedSection();

        void ClearMenuSections();
        event Action OnChange;
    }
}
