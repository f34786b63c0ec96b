/*
 * One breadcrumb entry, pairing a Name with the Uri it links to.
 */
namespace B2BAdmin50.Models
{
    public class BreadcrumbPages
    {
        public string Name { get; set; }
        public string Uri { get; set; }
    }
}
