using System.Collections.Generic;
using System.Linq;

namespace RenriRio.Tests
{
    internal static class Frames
    {
        // A frame's checksum is the XOR of its bytes from byte 1, so XOR-ing them with the checksum gives 0.
        public static byte xorFromByte1(IEnumerable<byte> frame)
        {
            // The seed 0 leaves byte 0 out; an unseeded Aggregate would start from it.
            return frame.Skip(1).Aggregate((byte)0, (x, b) => (byte)(x ^ b));
        }
    }
}
