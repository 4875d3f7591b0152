/*
 * Holds one programmed sequence entry: a name, a day mask, a duration and a number, plus two
 * display strings built once from the duration's "from" and "to" date-times. The copy constructor
 * assigns each of the six properties from the original.
 */
using System;
using System.Linq;

namespace RenriRio
{
    public class ProgSequence
    {
        public ProgSequence()
        {
        }
        public ProgSequence(String name, DayMask mask, Duration dura)
        {
            sequenceName = name;
            dayMask = mask;
            duration = dura;

            DateTime from = duration.getDateTime("from");
            DateTime to = duration.getDateTime("to");

            // Both spans are zero-padded pairs. For example, 5 March 09:07 to 12 April 17:30 gives
            // "05/03 - 12/04" and "09:07 - 17:30". They are not rebuilt if duration is replaced
            // later.
            dateSpan = from.Day.ToString().PadLeft(2, '0') + "/" + from.Month.ToString().PadLeft(2, '0') + " - " + to.Day.ToString().PadLeft(2, '0') + "/" + to.Month.ToString().PadLeft(2, '0');
            timeSpan = from.Hour.ToString().PadLeft(2, '0') + ":" + from.Minute.ToString().PadLeft(2, '0') + " - " + to.Hour.ToString().PadLeft(2, '0') + ":" + to.Minute.ToString().PadLeft(2, '0');
        }

        public ProgSequence(ProgSequence original)
        {
            sequenceName = original.sequenceName;
            progSeqNo    = original.progSeqNo;
            dayMask      = original.dayMask;
            duration     = original.duration;
            dateSpan     = original.dateSpan;
            timeSpan     = original.timeSpan;
        }

        public int progSeqNo { get; set; }
        public string sequenceName { get; set; }
        public DayMask dayMask { get; set; }
        public Duration duration { get; set; }
        public string dateSpan { get; set; }
        public string timeSpan { get; set; }
    }
}
