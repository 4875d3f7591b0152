/*
 * Holds one macro as a title and a signs string. The parameterless constructor starts both as
 * empty strings, so calls such as Title.Contains work on a new instance.
 */
namespace RenriRio
{
    public class Macro
    {
        private string title;
        private string signs;

        public Macro()
        {
            this.title = string.Empty;
            this.signs = string.Empty;
        }

        /// <summary>
        /// Stores the arguments as given, so Title or Signs is null when a caller passes null.
        /// </summary>
        public Macro(string Title, string Signs)
        {
            title = Title;
            signs = Signs;
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        public string Signs
        {
            get
            {
                return signs;
            }
            set
            {
                signs = value;
            }
        }
    }
}
