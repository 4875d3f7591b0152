/*
 * Keeps a font's number and its list of per-character widths, parsed from comma-separated decimal
 * text.
 */
using System;
using System.Collections.Generic;

namespace RenriRio
{
  public class Font
  {
    private string fontNum;

    private List<byte> charWidths;

    public Font()
    {
      this.fontNum = string.Empty;
      this.charWidths = new List<byte>();
    }

    public Font(string FontNum, string CharWidths)
    {
      this.fontNum = FontNum;
      this.charWidths = getByteListFromString(CharWidths);
    }

    public string FontNum
    {
      get { return fontNum; }
      set { fontNum = value; }
    }

    public List<byte> CharWidths
    {
      get { return charWidths; }
      set { charWidths = value; }
    }

    /// <summary>
    /// Empty entries are skipped, so "3,4," gives [3, 4]. Any other entry must parse as 0 to 255,
    /// or Convert.ToByte throws.
    /// </summary>
    private List<byte> getByteListFromString(string s)
    {
      List<byte> temp = new List<byte>();
      string[] strArr = s.Split(',');

      foreach (string str in strArr)
      {
        if(str != "")
          temp.Add(Convert.ToByte(str));
      }
      return temp;
    }
  }
}
