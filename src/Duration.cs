using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriRio
{
  /// <summary>
  /// Holds a from/to pair and builds the board's byte encoding of it once, in the constructor;
  /// later calls only read the stored values.
  /// </summary>
  public class Duration
  {

    public Duration(DateTime fromDateTime, DateTime toDateTime)
    {
      mFromDateTime = fromDateTime;
      mToDateTime = toDateTime;

      // Start is minutes since midnight, so 13:45 gives 13 * 60 + 45 = 825; the date part is
      // ignored.
      mStartTimeBytes = getStartTimeBytes(fromDateTime, toDateTime);
      mDurationBytes = getDurationBytes(fromDateTime, toDateTime);
    }

    public Duration(string dtFrom, string dtTo)
    {
      // ParseExact throws FormatException when the text does not match; d and M take one or two
      // digits, HH, mm and ss need two.
      mFromDateTime = DateTime.ParseExact(dtFrom, "d-M-yyyy HH:mm:ss", null);
      mToDateTime = DateTime.ParseExact(dtTo,"d-M-yyyy HH:mm:ss", null);

      mStartTimeBytes = getStartTimeBytes(mFromDateTime, mToDateTime);
      mDurationBytes = getDurationBytes(mFromDateTime, mToDateTime);
    }

    //Skapar startadress som en byte
    private List<byte> getStartTimeBytes(DateTime from, DateTime to)
    {
      // The to argument plays no part in the start value.
      List<byte> startTimeByte = UtilityClass.bytesFromInt2(from.Hour * 60 + from.Minute);
      return startTimeByte;
    }

    //Skapar duration
    private List<byte> getDurationBytes(DateTime from, DateTime to)
    {
      int fromDay = from.Day;
      int fromMonth = from.Month;

      int toDay = to.Day;
      int toMonth = to.Month;

      int hour = to.Hour - from.Hour;
      int minute = to.Minute - from.Minute;

      // Only hours and minutes count, so spans of a day or more lose whole days. From 22:30 to
      // 01:15 gives hour -21 and minute -15, so (-1275 + 1440) % 1440 = 165. Equal times give 0.
      int durationMinutes = (hour * 60 + minute + 24 * 60) % (24 * 60); //an end before the start lies on the next day

      //Konverterar till strängar i binary format.

      string stMinute = Convert.ToString(durationMinutes, 2).PadLeft(11, '0');

      string day1 = Convert.ToString(fromDay, 2).PadLeft(5, '0');
      string month1 = Convert.ToString(fromMonth, 2).PadLeft(4, '0');

      string day2 = Convert.ToString(toDay, 2).PadLeft(5, '0');
      string month2 = Convert.ToString(toMonth, 2).PadLeft(4, '0');

      // Bit layout, high to low: 3 zero pad bits, to-month (4), to-day (5), from-month (4),
      // from-day (5), minutes (11). The widths hold month 12, day 31 and minute 1439 without
      // spill.
      string allString = (month2 + day2 + month1 + day1 + stMinute).PadLeft(32, '0');

      // Also stores the field; the constructor assigns the same list again from the return value.
      mDurationBytes = binaryString2Bytes(allString);

      return mDurationBytes;
    }

    //Omvandlar en 32 tecken lång binär sträng som representerar start- och durationtid till en lista med 4 bytes
    private List<byte> binaryString2Bytes(string binary)
    {
      List<string> bit8 = new List<string>();
      // Characters beyond a multiple of 8 are dropped; the 32-character input always gives 4
      // bytes, most significant first.
      int numBytes = binary.Length / 8; //Hur många byte i strängen
      bit8.AddRange(Enumerable.Range(0, numBytes).Select(i => binary.Substring(8 * i, 8)));//Dela upp i 8 tecken

      List<byte> b = new List<byte>(); //Hela tiden startduration i bytes

      foreach (string binarybyte in bit8) //Konvertera 8 tecken till en byte och lägg till i lista
      {
        b.Add(Convert.ToByte(binarybyte, 2));
      }
      return b; //Retunerar alla 4 bytes som utgör starttid och durationtid (tid hare)
    }


    /// <summary>
    /// Only the exact strings "from" and "to" match; anything else returns default(DateTime).
    /// </summary>
    public DateTime getDateTime(string whichTime)
    {
      DateTime time = new DateTime();
      switch (whichTime)
      {
        case "from":
          time = mFromDateTime;
          break;

        case "to":
          time = mToDateTime;
          break;
      }

      return time;
    }

    /// <summary>
    /// Start bytes always come before the duration bytes in the returned list.
    /// </summary>
    public List<byte> getStartTimeAndDurationBytes()
    {
      List<byte> startAndDuration = new List<byte>();
      startAndDuration.AddRange(mStartTimeBytes);
      startAndDuration.AddRange(mDurationBytes);
      return startAndDuration;
    }

    /// <summary>
    /// Uses the same pattern the string constructor parses, so the text can be fed back to it.
    /// </summary>
    public string getFromString()
    {
      return String.Format("{0:d-M-yyyy HH:mm:ss}", mFromDateTime);
    }

    public string getToString()
    {
      return String.Format("{0:d-M-yyyy HH:mm:ss}", mToDateTime);
    }

    private DateTime mFromDateTime = new DateTime();
    private DateTime mToDateTime = new DateTime();

    private List<byte> mStartTimeBytes = new List<byte>();
    private List<byte> mDurationBytes = new List<byte>();


  }


}
