/*
 * Builds the byte frames the application sends to its boards, with one static method per command.
 * Each frame starts with 0x02, then two length bytes (high byte first), 0x3F, command bytes, a
 * payload and 0x03. All but getADDcommand then end with a checksum that calcCheckSum computes as
 * the XOR of every byte after the first. In every frame whose size is fully fixed here, the length
 * bytes equal the finished frame size minus three. getN1N2commands and getN2commands join many
 * frames into one list, reading sequences from SequenceManager and the row count from the App's
 * UIBoard.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;

namespace RenriRio
{
    public static class CommandBuilder
    {
        // Wirtes to each row
        public static List<byte> getR0command(int rowNo, string textContent, int alignmentSetting, int fontNo)
        {
            // Text is inserted from index 11 onward, so it lands after the alignment and row bytes
            // and before the 0x00, font, 0x00, 0x00, 0x03 tail. With n characters the frame ends
            // at n + 17 bytes, which matches the length n + 14. Convert.ToByte throws
            // OverflowException if alignmentSetting, rowNo or fontNo lies outside 0–255.
            List<byte> bytes = new List<byte>
            {
                0x02, UtilityClass.HLfromCount(textContent.Length + 14)[0], UtilityClass.HLfromCount(textContent.Length + 14)[1], 0x3F, 0x41, 0x52, 0x30, 0x00, 0x00, Convert.ToByte(alignmentSetting), Convert.ToByte(rowNo), 0x00, Convert.ToByte(fontNo), 0x00, 0x00, 0x03
            };

            int textPos = 0;

            foreach (var letter in textContent)
            {
                // A character above code 255 cannot fit in one byte, so Convert.ToByte throws and
                // a space is written in its place, which keeps the byte count equal to the text
                // length.
                try
                {
                    bytes.Insert(11 + textPos, Convert.ToByte(letter));
                }
                catch (Exception)
                {
                    bytes.Insert(11 + textPos, Convert.ToByte(' '));
                }

                // Advancing textPos places each character after the previous one, while the fixed
                // tail keeps being pushed right by the inserts.
                textPos++;
            }

            // The checksum has to come last, after every insert, because it covers every byte from
            // index 1 onward.
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        // Write to all rows
        public static List<byte> getRNcommand(int rowCount, bool saveIsChecked)
        {
            // Index 7 carries the row count and index 8 defaults to 0x01. The finished 12-byte
            // frame matches the 0x09 length.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x09, 0x3F, 0x41, 0x52, 0x4E, Convert.ToByte(rowCount), 0x01, 0x00, 0x03 };

            // The flag byte is changed before the checksum is computed, so the checksum matches
            // the byte that is actually sent.
            if (saveIsChecked)
            {
                bytes[8] = 0x00;
            }

            bytes.Add(calcCheckSum(bytes));
            return bytes;
        }

        // Write model text
        public static List<byte> getN1command()
        {
            // This is a fixed frame with no parameters, and its 19 bytes including the checksum
            // match the 0x10 length.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x10, 0x3F, 0x41, 0x4E, 0x31, 0x00, 0x7F, 0x00, 0x00, 0x19, 0xF1, 0x0D, 0x9F, 0x00, 0x00, 0x03 };
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        // Write function
        public static List<byte> getN1commandFunc()
        {
            // Differs from getN1command only in the four payload bytes just before 0x03.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x10, 0x3F, 0x41, 0x4E, 0x31, 0x00, 0x7F, 0x00, 0x00, 0x19, 0xF1, 0x08, 0x00, 0x01, 0x01, 0x03 };
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        public static List<byte> getFCcommand()
        {
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x46, 0x43, 0x30, 0x31, 0x03 };
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }
        
        // Write function (no model)
        public static List<byte> getN0commandFunc(bool saveIsChecked)
        {
            // Has the same shape as getN0command except that index 7 is 0x01. Index 8 is the byte
            // that is cleared when saving.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x4E, 0x30, 0x01, 0x01, 0x03 };

            if (saveIsChecked)
            {
                bytes[8] = 0x00;
            }
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        public static List<byte> getN2commands(int sequenceIndex)
        {
            List<byte> bytes = new List<byte>();
            // Every row of every picture in the chosen sequence becomes its own frame, and the
            // frames are returned back to back in one list. sequenceIndex must be a valid index
            // into SequenceManager's list, or the indexer throws.
            List<Sequence> sequences = SequenceManager.getSequences().Select(x => new Sequence(x)).ToList();

            int picNo = 0;
            foreach (var picture in sequences[sequenceIndex].getPictures())
            {
                int row = 0;    // The aixs-value of the current row

                // Each picture needs at least as many rows as the UI board's Trows, or
                // getRows()[ncRowNo] throws. The row counter always equals ncRowNo.
                for (byte ncRowNo = 0; ncRowNo < (Application.Current as App).ps.UIBoard.Trows; ncRowNo++)
                {
                    List<byte> prefixBytes = new List<byte> { 0x02, 0x00, 0x00, 0x3F, 0x41, 0x4E, 0x32, 0x00, 0x0A, 0x01, 0x00 };

                    // Choose correct length of row, default or maxLength
                    string rowContent = picture.getRows()[ncRowNo].getText();

                    // Length is 15 plus the text length. A 10-character row gives a 28-byte frame
                    // (11 prefix, 10 text, 6 tail, 1 checksum) and length bytes 0x00, 0x19.
                    prefixBytes[1] = UtilityClass.HLfromCount(15 + rowContent.Count())[0];
                    prefixBytes[2] = UtilityClass.HLfromCount(15 + rowContent.Count())[1];

                    // The picture number, duration, alignment and row index must each fit in
                    // 0–255, or Convert.ToByte throws.
                    prefixBytes[7] = Convert.ToByte(picNo);
                    prefixBytes[8] = Convert.ToByte(picture.getPicDuration());
                    prefixBytes[9] = Convert.ToByte(picture.getRows()[ncRowNo].getAlignment());
                    prefixBytes[10] = Convert.ToByte(row);

                    foreach (var letter in rowContent)
                    {
                        try
                        {
                            // Inserting at Count appends the character, and characters above 255
                            // fall back to a space, as in getR0command.
                            prefixBytes.Insert(prefixBytes.Count, Convert.ToByte(letter));
                        }
                        catch (Exception)
                        {
                            prefixBytes.Insert(prefixBytes.Count, Convert.ToByte(' '));
                        }
                    }

                    // This tail follows the text: its second byte is the row's font, and it ends
                    // with 0x03 just before the checksum.
                    List<byte> currentRowBytes =
                        new List<byte> { 0x00, Convert.ToByte(picture.getRows()[ncRowNo].getFont()), 0x00, 0xFF, 0x00, 0x03 };

                    prefixBytes.AddRange(currentRowBytes);
                    // Each row frame gets its own checksum before it is appended, so the checksum
                    // covers only that frame.
                    prefixBytes.Add(UtilityClass.calcCheckSum(prefixBytes));

                    bytes.AddRange(prefixBytes);

                    row++;
                }
                picNo++;
            }

            return bytes;
        }

        /// <summary>
        /// Builds the schedule frame for one entry: seqNum, the entry's day-mask byte, its
        /// start-time and duration bytes, then 0x00, 0x01, 0x03 and the checksum. seqNum indexes
        /// progSequences and must fit in a byte.
        /// </summary>
        private static List<byte> getN1command(int seqNum, List<ProgSequence> progSequences)
        {
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x10, 0x3F, 0x41, 0x4E, 0x31, Convert.ToByte(seqNum), progSequences[seqNum].dayMask.getDayMaskByte() };
            bytes.AddRange(progSequences[seqNum].duration.getStartTimeAndDurationBytes());
            List<byte> explicitNC = new List<byte>{ 0x00, 0x01, 0x03 };
            bytes.AddRange(explicitNC);
            bytes.Add(UtilityClass.calcCheckSum(bytes));

            return bytes;
        }

        /// <summary>
        /// For each program entry, emits its N1 schedule frame followed by the N2 frames of the
        /// display sequence with the same name. The output therefore repeats one N1 frame plus one
        /// block of N2 frames per entry.
        /// </summary>
        public static List<byte> getN1N2commands(List<ProgSequence> progSequences)
        {
            List<byte> bytes = new List<byte>();
            int seqIndex = 0;

            for (int i = 0; i < progSequences.Count; i++)
            {
                ProgSequence currentProgSeq = progSequences[i];
                DayMask tmpDayMask = currentProgSeq.dayMask;

                // From the second entry on, the entry's start-time and duration bytes are compared
                // with the previous entry's. The loop walks the current list and reads the
                // previous list at the same positions.
                if (i > 0)
                {
                    ProgSequence previousProgSeq = progSequences[i - 1];
                    List<byte> currentByteList = currentProgSeq.duration.getStartTimeAndDurationBytes();
                    List<byte> prevByteList = previousProgSeq.duration.getStartTimeAndDurationBytes();

                    int byteIndex = 0;
                    bool isEqual = true;

                    foreach (var currentByte in currentByteList)
                    {
                        if(currentByte != prevByteList[byteIndex])
                        {
                            isEqual = false;
                        }
                        byteIndex++;
                    }

                    // When the timing bytes match, the entry's day mask is replaced by a new one
                    // whose byte is 0x80, and that value goes into this entry's N1 frame.
                    // tmpDayMask keeps the original mask.
                    if (isEqual)
                    {
                        DayMask noDayMask = new DayMask();
                        noDayMask.setDayMaskByte(0x80);
                        currentProgSeq.dayMask = noDayMask;
                    }
                }

                bytes.AddRange(getN1command(seqIndex, progSequences));

                List<Sequence> bSequences = SequenceManager.getSequences();

                int picIndex = 0;
                // If no sequence has the entry's name, picIndex stays 0 and the first sequence is
                // sent. If several match, the last one wins.
                for (int bSeqIndex = 0; bSeqIndex < bSequences.Count; bSeqIndex++)
                {
                    if (currentProgSeq.sequenceName == bSequences[bSeqIndex].getName())
                    {
                        picIndex = bSeqIndex;
                    }
                }

                bytes.AddRange(getN2commands(picIndex));


                // Puts back the mask held in tmpDayMask so the caller's ProgSequence objects end
                // with their own masks. This runs after the frames are built because getN1command
                // reads the mask from the list.
                if (currentProgSeq.dayMask.getDayMaskByte() == 0x80)
                {
                    currentProgSeq.dayMask = tmpDayMask;
                }

                seqIndex++;
            }

            return bytes;
        }

        // Write System-time
        public static List<byte> getN3command(bool saveIsChecked)
        {
            // Sends the local clock as year minus 2000, month, day, hour, minute and second,
            // followed by the weekday. Convert.ToByte rejects a year below 2000 or above 2255.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x11, 0x3F, 0x41, 0x4E, 0x33 };

            DateTime current = System.DateTime.Now;
            bytes.Add(Convert.ToByte(current.Year - 2000));
            bytes.Add(Convert.ToByte(current.Month));
            bytes.Add(Convert.ToByte(current.Day));
            bytes.Add(Convert.ToByte(current.Hour));
            bytes.Add(Convert.ToByte(current.Minute));
            bytes.Add(Convert.ToByte(current.Second));

            int dayIndex = Convert.ToInt32(current.DayOfWeek);

            // DayOfWeek numbers Sunday as 0, so mapping it to 7 gives Monday = 1 through Sunday =
            // 7.
            if (dayIndex == (int)DayOfWeek.Sunday)
            {
                dayIndex = 7;
            }
            bytes.Add(Convert.ToByte(dayIndex));

            // After the 14 header and time bytes these fill indices 14 to 18, which puts the 0x01
            // cleared on save at index 17.
            List<byte> explicitNC = new List<byte> { 0x50, 0x64, 0x00, 0x01, 0x03 };
            bytes.AddRange(explicitNC);

            if (saveIsChecked)
            {
                bytes[17] = 0x00;
            }

            // The checksum is taken after the save flag is applied, so it covers the byte that is
            // sent.
            bytes.Add(UtilityClass.calcCheckSum(bytes));
            return bytes;
        }

        // Write activation command
        public static List<byte> getN0command(bool saveIsChecked)
        {
            // Index 7 is 0x00 here, and index 8 is the flag that is cleared when saving.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x4E, 0x30, 0x00, 0x01, 0x03 };
            if (saveIsChecked)
            {
                bytes[8] = 0x00;
            }

            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        public static List<byte> getSZcommand()
        {
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x53, 0x5A, 0x00, 0x00, 0x03 };
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        public static List<byte> getSLcommand(string scroll, string bright)
        {
            // The clock bytes are built exactly as in getN3command, followed by 0x00, the scroll
            // and brightness values, and 0x03. The 19-byte frame matches the 0x10 length.
            List<byte> bytes = new List<byte> { 0x02, 0x00, 0x10, 0x3F, 0x41, 0x53, 0x4C };

            DateTime current = System.DateTime.Now;
            bytes.Add(Convert.ToByte(current.Year - 2000));
            bytes.Add(Convert.ToByte(current.Month));
            bytes.Add(Convert.ToByte(current.Day));
            bytes.Add(Convert.ToByte(current.Hour));
            bytes.Add(Convert.ToByte(current.Minute));
            bytes.Add(Convert.ToByte(current.Second));

            int dayIndex = Convert.ToInt32(current.DayOfWeek);

            if (dayIndex == (int)DayOfWeek.Sunday)
            {
                dayIndex = 7;
            }
            bytes.Add(Convert.ToByte(dayIndex));

            bytes.Add(0x00);
            // Int32.Parse throws FormatException for non-numeric text, and Convert.ToByte throws
            // OverflowException for values outside 0–255.
            bytes.Add(Convert.ToByte(Int32.Parse(scroll)));
            bytes.Add(Convert.ToByte(Int32.Parse(bright)));
            bytes.Add(0x03);

            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        // Write symbols data
        public static List<byte> getLDcommand(List<Symbol> symbols)
        {
            // Eight slots with IDs 0 to 7 are always written in ID order, whatever the list holds.
            // The length bytes are fixed and do not follow the symbol data.
            List<byte> bytes = new List<byte> { 0x02, 0x02, 0x16, 0x3F, 0x41, 0x4C, 0x44 };

            // For every symbol, make 8 bytes
            for (byte symbID = 0; symbID < 8; symbID++)
            {
                // A slot with no matching symbol uses a new Symbol(). When several symbols share
                // an ID, the last one in the list is used.
                Symbol symbol = new Symbol();

                foreach (var sym in symbols)
                {
                    if (sym.getSymbolID() == symbID)
                        symbol = sym;
                }

                // Create first-byte 
                List<bool[]> horSt = symbol.getHorizontalStack();
                // state ends as the 1-based position of the last row in the horizontal stack that
                // has any set pixel, or 0 if none do. For example, pixels only in rows 2 and 5
                // give 5.
                int state = 0;
                int index = 1;

                
                foreach (bool[] row in horSt)
                {
                    foreach (bool pixel in row)
                    {
                        if (pixel)
                        {
                            state = index;
                        }
                    }
                    index++;
                }

                bytes.Add(Convert.ToByte(state));

                // Copy symbol's bytes to "bytes"
                foreach (var bt in symbol.getSymbolBytes())
                {
                    // Each symbol byte is followed by a 0x00, so a symbol with k bytes adds 2k
                    // bytes, plus its state byte and the 0x00 written after the loop.
                    bytes.Add(bt);
                    bytes.Add(0x00);
                }

                bytes.Add(0x00);
            }

            // A single 0x03 and the checksum close the frame after all eight slots.
            bytes.Add(0x03);
            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        public static List<byte> getC0command()
        {
            // Carries 0x3F twice before 'C' and '0', and its 9 bytes including the checksum match
            // the 0x06 length.
            List<byte> bytes = new List<byte>{0x02, 0x00, 0x06, 0x3F, 0x3F, Convert.ToByte('C'), Convert.ToByte('0'), 0x03};

            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        public static List<byte> getADDcommand(char u, char y)
        {
            // No checksum is computed here. y sits after 0x03, where other frames carry
            // calcCheckSum's result, so the caller supplies that final byte. The 10 bytes match
            // the 0x07 length.
            List<byte> bytes = new List<byte>{0x02, 0x00, 0x07, 0x3F, Convert.ToByte('A'), Convert.ToByte('D'), Convert.ToByte('D'), Convert.ToByte(u), 0x03, Convert.ToByte(y)};

            return bytes;
        }

        public static List<byte> getSLcommand(int scrollspeed, int brightness)
        {
            // This is the short form without clock bytes, and scrollspeed and brightness must each
            // be within 0–255.
            List<byte> bytes = new List<byte>{0x02, 0x00, 0x08, 0x3F, 0x41, 0x53, 0x4C, Convert.ToByte(scrollspeed), Convert.ToByte(brightness), 0x03};

            bytes.Add(calcCheckSum(bytes));            

            return bytes;
        }

        public static List<byte> getTNcommand(string[] month, string[] day)
        {
            // The prefix holds 45 bytes. Adding 12 month slots of 15 bytes, 15 zeros, 7 weekday
            // slots of 15 bytes, 60 zeros, 4 fixed bytes, 0x03 and the checksum gives 411 bytes,
            // matching the 0x0198 (408) length.
            List<byte> bytes = new List<byte>{0x02, 0x01, 0x98, 0x3F, 0x41, 0x54, 0x4E, 0x03, 0x25, 0x02, 0x71, 0x10, 0x25, 0x03,
            0x70, 0x64, 0x5A, 0x55, 0x50, 0x4D, 0x4B, 0x45, 0x3C, 0x37, 0x32, 0x2A, 0x23, 0x1B, 0x14, 0x0F, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00, 
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            // Months
            for (int i = 0; i <= 11; i++)
            {
                // month must hold at least 12 entries, or the indexer throws. Unlike getR0command,
                // a character above 255 makes Convert.ToByte throw here with no space fallback.
                int monthLength = month[i].Length;

                foreach (var letter in month[i])
                {
                    bytes.Add(Convert.ToByte(letter));
                }

                // zeros runs from the name length up to 14, adding 15 minus the length: a 5-letter
                // name gets 10 zeros. A name of 15 or more characters gets no padding.
                for (int zeros = monthLength; zeros <= 14; zeros++)
                {
                    bytes.Add(0x00);
                }
            }

            for (int i = 0; i <= 14; i++)
            {
                bytes.Add(0x00);
            }

            // Weekdays
            for (int i = 0; i <= 6; i++)
            {
                // day must hold at least 7 entries, and each weekday name is padded to a 15-byte
                // slot in the same way as the months.
                int dayLength = day[i].Length;

                foreach (var letter in day[i])
                {
                    bytes.Add(Convert.ToByte(letter));
                }

                for (int zeros = dayLength; zeros <= 14; zeros++)
                {
                    bytes.Add(0x00);
                }
            }


            for (int i = 0; i <= 59; i++)
            {
                bytes.Add(0x00);
            }

            bytes.Add(0x43);
            bytes.Add(0x7C);
            bytes.Add(0x2D);
            bytes.Add(0x34);

            bytes.Add(0x03);

            bytes.Add(calcCheckSum(bytes));

            return bytes;
        }

        /// <summary>
        /// Splits count into a high byte and a low byte, high first, so 300 gives 0x01, 0x2C.
        /// Convert.ToUInt16 throws OverflowException for negative counts or counts above 65535.
        /// </summary>
        public static List<byte> HLfromCount(int count)
        {
            byte highByte, lowByte;

            var value = Convert.ToUInt16(count);
            highByte = (byte)(value >> 8);
            lowByte = (byte)(value & 0xFF);

            var ret = new List<byte> { highByte, lowByte };

            return ret;
        }

        /// <summary>
        /// XORs every byte except the first, including the trailing 0x03. For {0x02, 0x00, 0x08,
        /// 0x03} the result is 0x00 ^ 0x08 ^ 0x03 = 0x0B. An empty or one-byte list gives 0x00.
        /// </summary>
        public static byte calcCheckSum(List<byte> bytes)
        {
            byte checksum = 0x00;

            for (int i = 1; i < bytes.Count; i++)
            {
                checksum = Convert.ToByte(Convert.ToInt16(checksum) ^ Convert.ToInt16(bytes[i]));
            }
            return checksum;
        }
    }
}
