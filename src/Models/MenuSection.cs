/*
 * One menu section with a name, icon and description, as MenuService stores it.
 */
namespace B2BAdmin50.Models
{
    public class MenuSection
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
    }
}
