/*
 * Holds a day selection in three linked forms: a list of flags indexed from Monday, a bit byte,
 * and a display string of labels. setDayMaskList rebuilds all three from one list, while the
 * constructors and setDayMaskByte store the given values as they are. So the three forms agree
 * only when they are set through setDayMaskList. getListString and splitString turn the list into
 * and out of comma-separated "true"/"false" text.
 */
using System;
using System.Collections.Generic;

namespace RenriRio
{
  public class DayMask
  {

    public DayMask(string pres, string dMaskListString, string dMask)
    {
      mDayMaskPresentation = pres;
      mDayMaskList = splitString(dMaskListString);
      // Convert.ToByte reads dMask as decimal text, so "5" gives 5; text outside 0 to 255 throws.
      mDayMaskByte = Convert.ToByte(dMask);
    }

    public DayMask(string pres, List<bool> dMaskList, byte dMask)
    {
      mDayMaskPresentation = pres;
      mDayMaskList = dMaskList;
      mDayMaskByte = dMask;
    }

    /// <summary>
    /// The flag list stays empty from its field initializer.
    /// </summary>
    public DayMask()
    {
      mDayMaskPresentation = string.Empty;
      mDayMaskByte = 0;

    }

    public List<bool> getDayMaskList()
    {
      return mDayMaskList;
    }

    public byte getDayMaskByte()
    {
      return mDayMaskByte;
    }

    public string getStringPresentation()
    {
      return mDayMaskPresentation;
    }

    public string getListString()
    {
      return createStringList(mDayMaskList);
    }

    public void setDayMaskByte(byte dayMask)
    {
      mDayMaskByte = dayMask;
    }

    public void setDayMaskList(List<bool> list)
    {
      mDayMaskList = new List<bool>();
      mDayMaskByte = 0;
      mDayMaskPresentation = string.Empty;

      foreach (bool b in list)
      {
        mDayMaskList.Add(b);
      }

      // Reads indices 0 to 8, so list must hold at least nine entries. Index i sets bit i; e.g.
      // Mon and Wed (0 and 2) give 1 + 4 = 5.
      for (int i = 0; i < 9; i++)
      {
        if (list[i])
        {
          mDayMaskByte = SetBit(mDayMaskByte, i);
        } 
      }
      createDayMaskPresentation();
    }

    private string createStringByte(byte dMask)
    {
      string dbyteString = UtilityClass.ByteArrayToString(new byte[] { dMask });
      return dbyteString;
    }

    /// <summary>
    /// Appends "# label " for each set flag, so Mon and Fri give "# Mon # Fri ". Index 7 and
    /// indices past 8 add nothing. It appends to the current text, which setDayMaskList clears
    /// first.
    /// </summary>
    private void createDayMaskPresentation()
    {
      List<string> list = new List<string>();

      for (int i = 0; i < mDayMaskList.Count; i++)
      {
        if (mDayMaskList[i])
        {
          switch (i)
          {
            case 0: list.Add("Mon");
              break;
            case 1: list.Add("Tue");
              break;
            case 2: list.Add("Wed");
              break;
            case 3: list.Add("Thu");
              break;
            case 4: list.Add("Fri");
              break;
            case 5: list.Add("Sat");
              break;
            case 6: list.Add("Sun");
              break;
            case 8: list.Add("Def");
              break;
          }
        }
      }

      foreach (string str in list)
      {
        mDayMaskPresentation += "# " + str + " ";
      }
    }

    /// <summary>
    /// Any entry other than exactly "true" becomes false, including an empty one after a trailing
    /// comma.
    /// </summary>
    private static List<bool> splitString(string dmlist)
    {
      char[] chars = new char[]{','};
      string[] strings = dmlist.Split(chars);

      List<bool> boolList = new List<bool>();
      foreach (string s in strings)
      {
        if (s == "true")
        {
          boolList.Add(true);
        }
        else
        {
          boolList.Add(false);
        }
      }
      return boolList;
    }

    /// <summary>
    /// Every entry ends with a comma, so [true, false] gives "true,false,".
    /// </summary>
    private static string createStringList(List<bool> boolList)
    {
      string listString = string.Empty;

      foreach (bool b in boolList)
      {
        if (b)
        {
          listString += "true,";
        }
        else
        {
          listString += "false,";
        }
      }

      return listString;
    }

    private static byte SetBit(byte b, int pos)
    {
      return (byte)(b | (1 << pos));
    }

    public override string ToString()
    {
      return mDayMaskPresentation;
    }

    private string mDayMaskPresentation;
    private List<bool> mDayMaskList = new List<bool>();
    private byte mDayMaskByte;

    private string mDayMaskByteString = string.Empty;
  }
}
