/*
 * Checks the frame sending month and day names, and that the language setting defaults to English
 * and loads back the first saved setting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace RenriRio.Tests
{
    public class TranslateTests : DataFolder
    {
        [Fact]
        public void NamesFrameHoldsEachMonthAndDayIn15Bytes()
        {
            string[] months = { "januari", "februari", "mars", "april", "maj", "juni", "juli", "augusti", "september", "oktober", "november", "december" };
            string[] days = { "måndag", "tisdag", "onsdag", "torsdag", "fredag", "lördag", "söndag" };

            List<byte> frame = CommandBuilder.getTNcommand(months, days);

            // Length field 0x198 (408) plus the three header bytes gives 411.
            Assert.Equal(0x198 + 3, frame.Count);
            Assert.Equal(new byte[] { 0x02, 0x01, 0x98, 0x3F, 0x41, 0x54, 0x4E }, frame.Take(7));
            for (int i = 0; i < 12; i++)
            {
                // Latin-1 keeps 'å' and 'ö' one byte each; each month fills 15 bytes from 45,
                // zero-padded, ending at 225.
                Assert.Equal(Encoding.Latin1.GetBytes(months[i].PadRight(15, '\0')), frame.GetRange(45 + 15 * i, 15));
            }
            for (int i = 0; i < 7; i++)
            {
                // Days start at 240, ending at 345.
                Assert.Equal(Encoding.Latin1.GetBytes(days[i].PadRight(15, '\0')), frame.GetRange(240 + 15 * i, 15));
            }
            // Fixed bytes before the end marker; the checksum follows at 410.
            Assert.Equal(new byte[] { 0x43, 0x7C, 0x2D, 0x34, 0x03 }, frame.GetRange(405, 5));
            Assert.Equal(0, Frames.xorFromByte1(frame));
        }

        [Fact]
        public void LanguageIsEnglishUntilAnotherIsSaved()
        {
            SettingsManager.loadLanguageSetting();
            // With nothing saved the language is "en-US".
            Assert.Equal("en-US", SettingsManager.getLanguageSetting());

            SettingsManager.saveSettings(new List<string> { "sv-SE" });
            SettingsManager.loadLanguageSetting();
            Assert.Equal("sv-SE", SettingsManager.getLanguageSetting());

            // the language is the first setting of several
            SettingsManager.saveSettings(new List<string> { "nl-BE", "70" });
            // Only the first entry is read as the language; the second doesn't affect it.
            SettingsManager.loadLanguageSetting();
            Assert.Equal("nl-BE", SettingsManager.getLanguageSetting());
        }
    }
}
