/*
 * Inspects a file's first bytes. A leading value equal to the resource marker in either byte order
 * is followed by the type and the flags, which are byte-swapped when the first constant matched.
 */
namespace BelroTor
{
    using System.IO;

    public class ResourceReader
    {
        private const uint RscMagic = 0x52534305;
        private const uint RscMagicSwapped = 0x05435352;
        public uint ResourceId;

        public void Read(BinaryReader br, out uint RSCFlags, out ResourceType type, out bool isResource)
        {
            RSCFlags = 0;
            type = ResourceType.Generic;
            isResource = false;
            // Streams under 12 bytes read nothing and stay a plain file, with Generic type and
            // flags 0.
            ResourceId = br.BaseStream.Length < 12 ? 0 : br.ReadUInt32();
            bool swap = ResourceId == RscMagic;
            isResource = swap || ResourceId == RscMagicSwapped;
            if (isResource)
            {
                type = (ResourceType)(swap ? SwapBytes(br.ReadUInt32()) : br.ReadUInt32());
                RSCFlags = swap ? SwapBytes(br.ReadUInt32()) : br.ReadUInt32();
            }
        }

        private static uint SwapBytes(uint a)
        {
            // Reverses the four bytes, so 0x11223344 becomes 0x44332211.
            return a >> 24 | a >> 8 & 0xFF00 | a << 8 & 0xFF0000 | a << 24;
        }
    }
}
