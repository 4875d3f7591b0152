/*
 * Holds a language's display title, icon and short name.
 */
namespace RenriRio
{
    public class Language  
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Short { get; set; }
    }
}
