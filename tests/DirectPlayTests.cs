/*
 * Checks the byte layout of frames that CommandBuilder builds for direct play, and that
 * TextManager's saved texts load back. Every frame here starts with 0x02 and a two-byte length
 * counting the bytes after those three, then "?A" and two command letters, and ends with 0x03 and
 * an XOR checksum.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RenriRio.Tests
{
    public class DirectPlayTests : DataFolder
    {
        [Fact]
        public void SendAllJoinsTheRowCountFrameAndOneFramePerRow()
        {
            // As btnSendAll_Click joins them: RN, then R0 for each checked row
            List<byte> command = new List<byte>();
            command.AddRange(CommandBuilder.getRNcommand(2, false));
            command.AddRange(CommandBuilder.getR0command(0, "Hi", 1, 2));
            command.AddRange(CommandBuilder.getR0command(1, "€5", 2, 3));

            // The RN frame is 12 bytes (length 9 + 3) and each R0 frame 19 (16 + 3): 12 + 19 + 19
            // = 50.
            List<byte> rn = command.GetRange(0, 12);
            List<byte> r0 = command.GetRange(12, 19);
            List<byte> r0Wide = command.GetRange(31, 19);
            Assert.Equal(50, command.Count);
            Assert.Equal(new byte[] { 0x02, 0x00, 0x09, 0x3F, 0x41, 0x52, 0x4E, 2, 0x01, 0x00, 0x03 }, rn.Take(11));
            // Byte 9 holds the alignment, byte 10 the row, the text follows, then a 0 and the font
            // (2 here).
            Assert.Equal(new byte[] { 0x02, 0x00, 16, 0x3F, 0x41, 0x52, 0x30, 0, 0, 1, 0, (byte)'H', (byte)'i', 0, 2, 0, 0, 0x03 }, r0.Take(18));
            // The euro sign arrives as a space, so the text stays two bytes and the frame 19 long.
            Assert.Equal(new byte[] { 2, 1, (byte)' ', (byte)'5', 0, 3 }, r0Wide.GetRange(9, 6));
            Assert.All(new[] { rn, r0, r0Wide }, frame => Assert.Equal(0, Frames.xorFromByte1(frame)));

            // With true the flag byte is 0; with false it is 1.
            Assert.Equal(0x00, CommandBuilder.getRNcommand(2, true)[8]);
        }

        [Fact]
        public void FunctionFrameDeclaresItsEightBytes()
        {
            List<byte> frame = CommandBuilder.getFCcommand();

            Assert.Equal(new byte[] { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x46, 0x43, 0x30, 0x31, 0x03 }, frame.Take(10));
            Assert.Equal(0, Frames.xorFromByte1(frame));
        }

        [Fact]
        public void SavedTextsLoadBackWithXmlCharacters()
        {
            // Ampersand, less-than, quotes and apostrophes must all come back exactly, in order.
            TextManager.saveTexts(new List<string> { "Fish & chips", "a < b", "say \"hi\" 'now'" });

            Assert.Equal(new[] { "Fish & chips", "a < b", "say \"hi\" 'now'" }, TextManager.loadTexts());
        }
    }
}
