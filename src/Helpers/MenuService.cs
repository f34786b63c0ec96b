/*
 * Keeps the menu's section list and the selected section id, and raises OnChange after each add,
 * each selection and each clear of a non-empty list so subscribers can refresh. A selected id of
 * -1 means no section has been selected yet.
 */
using B2BAdmin50.Models;

namespace B2BAdmin50.Helpers
{
    public class MenuService: IMenuService
    {
        private List<MenuSection> _allSection { get; set; } = new List<MenuSection>();

        public void AddMenuSections(MenuSection Section)
        {
            this._allSection.Add(Section);
            this.MenuDataChanged();
        }

        public List<MenuSection> GetMenuSections()
        {
            return _allSection;
        }

        private int _sectionId = -1;

        /// <summary>
        /// Raises OnChange even when the id equals the current one, and does not check the id
        /// against the section list.
        /// </summary>
        public void SelectSection(int Id)
        {
            Console.WriteLine($"SelectSection Id: {Id}");
            _sectionId = Id;
            this.MenuDataChanged();
        }

        public int GetSelectedSection()
        { 
            return _sectionId;
        }

        public void ClearMenuSections()
        {
            // Skipping an empty list avoids sending a change notification when nothing was
            // removed.
            if (this._allSection.Count > 0)
            {
                this._allSection.Clear();
                this.MenuDataChanged();
            }
        }

        public event Action OnChange;

        private void MenuDataChanged() => OnChange?.Invoke();
    }
}
