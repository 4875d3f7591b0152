/*
 * Checks the two frames that carry the computer's clock: the scroll-brightness frame built from
 * strings and the N3 frame ending a sequence download. The time read from each must fall between
 * readings taken just before and after it was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RenriRio.Tests
{
    public class TimeFrameTests
    {
        // Bytes 7-13: year - 2000, month, day, hour, minute, second, weekday (Monday 1 .. Sunday 7), taken between before and after
        private static void assertNow(List<byte> frame, DateTime before, DateTime after)
        {
            DateTime sent = new DateTime(2000 + frame[7], frame[8], frame[9], frame[10], frame[11], frame[12]);
            // The frame keeps whole seconds, so before is cut to its second: 10:00:00.7 becomes
            // 10:00:00.
            Assert.InRange(sent, before.AddTicks(-(before.Ticks % TimeSpan.TicksPerSecond)), after);
            // DayOfWeek counts Sunday as 0, so Sunday maps to 7.
            Assert.Equal(sent.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)sent.DayOfWeek, frame[13]);
            Assert.Equal(0, Frames.xorFromByte1(frame));
        }

        [Fact]
        public void SetTimeSendsTheClockThenScrollAndBrightness()
        {
            DateTime before = DateTime.Now;
            List<byte> frame = CommandBuilder.getSLcommand("95", "70");
            DateTime after = DateTime.Now;

            // Length 0x10 gives 19 bytes.
            Assert.Equal(new byte[] { 0x02, 0x00, 0x10, 0x3F, 0x41, 0x53, 0x4C }, frame.Take(7));
            assertNow(frame, before, after);
            // After the clock: a 0, the scroll value, the brightness, and the end marker.
            Assert.Equal(new byte[] { 0x00, 95, 70, 0x03 }, frame.GetRange(14, 4));
        }

        [Fact]
        public void SequenceDownloadEndsWithTheClockAndTheSaveFlag()
        {
            DateTime before = DateTime.Now;
            List<byte> saved = CommandBuilder.getN3command(true);
            DateTime after = DateTime.Now;

            Assert.Equal(new byte[] { 0x02, 0x00, 0x11, 0x3F, 0x41, 0x4E, 0x33 }, saved.Take(7));
            assertNow(saved, before, after);
            // With true, byte 17 is 0x00.
            Assert.Equal(new byte[] { 0x50, 0x64, 0x00, 0x00, 0x03 }, saved.GetRange(14, 5));
            // With false, byte 17 is 0x01.
            Assert.Equal(0x01, CommandBuilder.getN3command(false)[17]);
        }
    }
}
