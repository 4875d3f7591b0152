/*
 * Tests that programs and their sequences save and load back, and how DayMask and Duration encode
 * days, dates and times. Day lists have nine entries: Monday to Sunday first, the ninth marking
 * the default ("# Def"). Each saving test writes through its manager and then loads, so it reads
 * what was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RenriRio.Tests
{
    public class ProgramsTests : DataFolder
    {
        /// <summary>
        /// Builds a sequence from nine day flags and a from-to span.
        /// </summary>
        private static ProgSequence progSequence(string name, bool[] days, DateTime from, DateTime to)
        {
            DayMask mask = new DayMask();
            mask.setDayMaskList(days.ToList());
            return new ProgSequence(name, mask, new Duration(from, to));
        }

        [Fact]
        public void SavedProgramLoadsBackWithItsSchedules()
        {
            ProgSequence weekdays = progSequence("Opening & <hours>", new[] { true, true, true, true, true, false, false, false, false },
                new DateTime(2026, 3, 1, 8, 0, 0), new DateTime(2027, 10, 31, 17, 30, 0));
            ProgSequence fallback = progSequence("Default", new[] { false, false, false, false, false, false, false, false, true },
                new DateTime(2026, 1, 1, 0, 0, 0), new DateTime(2027, 12, 31, 23, 59, 0));

            ProgramManager.savePrograms(new List<Program> { new Program("Spring's", new List<ProgSequence> { weekdays, fallback }) });
            ProgramManager.loadPrograms();

            Program program = Assert.Single(ProgramManager.getPrograms());
            Assert.Equal("Spring's", program.getName());
            List<ProgSequence> loaded = program.getProgSequences();
            Assert.Equal(2, loaded.Count);
            // Monday to Friday set bits 0-4 of the mask byte: 0x1F.
            Assert.Equal(("Opening & <hours>", (byte)0x1F, "# Mon # Tue # Wed # Thu # Fri "),
                (loaded[0].sequenceName, loaded[0].dayMask.getDayMaskByte(), loaded[0].dayMask.getStringPresentation()));
            // The default flag alone leaves the mask byte 0.
            Assert.Equal(("Default", (byte)0x00, "# Def "),
                (loaded[1].sequenceName, loaded[1].dayMask.getDayMaskByte(), loaded[1].dayMask.getStringPresentation()));
            Assert.Equal((new DateTime(2026, 3, 1, 8, 0, 0), new DateTime(2027, 10, 31, 17, 30, 0)),
                (loaded[0].duration.getDateTime("from"), loaded[0].duration.getDateTime("to")));
            // dateSpan gives each end as day/month and timeSpan as 24-hour hh:mm, both
            // zero-padded.
            Assert.Equal(("01/03 - 31/10", "08:00 - 17:30"), (loaded[0].dateSpan, loaded[0].timeSpan));

            // the editor's copies of a new program, sequence and view
            Assert.Empty(new Program(new Program()).getProgSequences());
            Assert.Empty(new Sequence(new Sequence()).getPictures());
            Assert.Empty(new Picture(new Picture()).getRows());
        }

        [Fact]
        public void DaysChosenAgainReplaceTheDaysBefore()
        {
            DayMask mask = new DayMask();
            mask.setDayMaskList(new List<bool> { true, true, true, true, true, false, false, false, false });
            // The second list replaces the first: only Saturday and Sunday (bits 5 and 6, 0x60)
            // stay.
            mask.setDayMaskList(new List<bool> { false, false, false, false, false, true, true, false, false });

            // getListString writes each flag in lower case followed by a comma, the last one too.
            Assert.Equal(((byte)0x60, "# Sat # Sun ", "false,false,false,false,false,true,true,false,false,"),
                (mask.getDayMaskByte(), mask.getStringPresentation(), mask.getListString()));
        }

        [Fact]
        public void DurationEncodesStartMinuteDaysMonthsAndLength()
        {
            // Start 8:30 is minute 510, bytes 1 and 254; the span lasts from 8:30 to 17:45, 555
            // minutes.
            Duration duration = new Duration(new DateTime(2026, 2, 3, 8, 30, 0), new DateTime(2027, 11, 25, 17, 45, 0));

            // start: minute of the day (high, low); then 32 bits: to month, to day, from month, from day, length in minutes
            uint bits = (uint)((((11 << 5 | 25) << 4 | 2) << 5 | 3) << 11 | (9 * 60 + 15));
            Assert.Equal(new byte[] { 510 >> 8, 510 & 0xFF, (byte)(bits >> 24), (byte)(bits >> 16), (byte)(bits >> 8), (byte)bits },
                duration.getStartTimeAndDurationBytes());

            // from 22:00 to 02:00 lasts 4 hours over midnight
            List<byte> night = new Duration(new DateTime(2026, 2, 3, 22, 0, 0), new DateTime(2027, 11, 25, 2, 0, 0)).getStartTimeAndDurationBytes();
            // 22:00 is minute 1320 (bytes 5, 40); to 02:00 is 2*60 - 22*60 + 24*60 = 240 minutes,
            // swapped in for 555.
            uint nightBits = bits - (9 * 60 + 15) + 4 * 60;
            Assert.Equal(new byte[] { 22 * 60 >> 8, 22 * 60 & 0xFF, (byte)(nightBits >> 24), (byte)(nightBits >> 16), (byte)(nightBits >> 8), (byte)nightBits }, night);
        }
    }
}
