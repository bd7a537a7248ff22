/*
 * Computes the standard reflected CRC-32 bit by bit, starting from all ones and inverting at the
 * end; an empty array gives 0.
 */
namespace MacMBoxExport
{
    /// <summary>The CRC-32 (IEEE 802.3) of the attachment data CreateOLMFile stores.</summary>
    public static class Crc32
    {
        public static uint CountCrc(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
