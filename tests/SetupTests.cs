/*
 * Tests the brightness setting and the scroll-brightness frame, and that symbols drawn on the
 * canvas save, load and become the LD frame.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RenriRio.Tests
{
    public class SetupTests : DataFolder
    {
        [Fact]
        public void BrightnessIs70UntilSavedAndIsSentWithScroll()
        {
            SettingsManager.loadBrightSetting();
            // With nothing saved the brightness is "70".
            Assert.Equal("70", SettingsManager.getBrightSetting());

            SettingsManager.saveSettingsBrightness(new List<string> { "35" });
            SettingsManager.loadBrightSetting();
            Assert.Equal("35", SettingsManager.getBrightSetting());

            // As SaveLightScroll sends it: scroll + 50, brightness
            List<byte> frame = CommandBuilder.getSLcommand(45 + 50, 35);
            Assert.Equal(new byte[] { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x53, 0x4C, 95, 35, 0x03 }, frame.Take(10));
            Assert.Equal(0, Frames.xorFromByte1(frame));
        }

        /// <summary>
        /// Builds the canvas as 32 columns of 8 bits with only the given pixels lit.
        /// </summary>
        private static List<bool[]> stack(params (int column, int bit)[] pixels)
        {
            List<bool[]> columns = Enumerable.Range(0, 32).Select(i => new bool[8]).ToList();
            foreach (var pixel in pixels)
            {
                columns[pixel.column][pixel.bit] = true;
            }
            return columns;
        }

        [Fact]
        public void SymbolDrawnOnTheCanvasLoadsBack()
        {
            SymbolManager.saveSymbols(new List<Symbol> { new Symbol(3, stack((0, 0), (31, 7), (12, 4))) });
            SymbolManager.loadSymbols();

            Symbol loaded = Assert.Single(SymbolManager.getSymbols());
            Assert.Equal(3, loaded.getSymbolID());
            Assert.Equal(stack((0, 0), (31, 7), (12, 4)), loaded.getHorizontalStack());

            // a symbol's bytes written as a comma list read back
            Assert.Equal(new byte[] { 0, 12, 255 }, Symbol.StringToByteArray(Symbol.ByteArrayToString(new byte[] { 0, 12, 255 })));
        }

        [Fact]
        public void SymbolsFrameHasEightSlotsWithReversedBytes()
        {
            List<byte> frame = CommandBuilder.getLDcommand(new List<Symbol> { new Symbol(2, stack((0, 0), (4, 1), (4, 7))) });

            // Eight 66-byte slots after the 7-byte header, then end marker and checksum: 537
            // bytes, length field 0x0216 = 534.
            Assert.Equal(7 + 8 * 66 + 2, frame.Count);
            Assert.Equal(new byte[] { 0x02, 0x02, 0x16, 0x3F, 0x41, 0x4C, 0x44 }, frame.Take(7));
            // Slot 0 stays all zeros because the symbol's ID places it in slot 2.
            Assert.All(frame.GetRange(7, 66), b => Assert.Equal(0, b));
            // slot 2: number of the last lit column, then each column's byte reversed and a 0, then 0
            List<byte> slot = frame.GetRange(7 + 2 * 66, 66);
            // First byte 5 is column 4 counted from 1; column 0 (bit 0, 0x01) reversed is 0x80;
            // column 4 (bits 1 and 7, 0x82) reversed is 0x41; each column byte is followed by a 0.
            Assert.Equal(new byte[] { 5, 0x80, 0, 0, 0, 0, 0, 0, 0, 0x41, 0 }, slot.Take(11));
            Assert.All(slot.Skip(11), b => Assert.Equal(0, b));
            Assert.Equal(0x03, frame[frame.Count - 2]);
            Assert.Equal(0, Frames.xorFromByte1(frame));
        }
    }
}
