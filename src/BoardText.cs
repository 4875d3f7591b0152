/*
 * Carries a row number, a Tex string and an Align string as plain settable properties.
 */
namespace RenriRio
{
    public class BoardText
    {
        public int Row { get; set; }
        public string Tex { get; set; }
        public string Align { get; set; }
    }
}
