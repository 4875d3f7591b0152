/*
 * Pairs a display Text with an arbitrary Value, and ToString returns Text so lists that show the
 * object display that text.
 */
namespace RenriRio
{
    public class ComboBoxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
        public override string ToString()
        {
            return Text;
        }
    }
}
