/*
 * Reads and writes one 16-byte table entry, whose first field holds either the byte size or, for
 * resource files, the resource flags.
 */
using System.IO;

namespace BelroTor
{
    public class IMG_TableItem
    {
        public const int BlockSize = 2048;
        public int Size;
        public uint RSCFlags;
        public ResourceType ResourceType;
        public uint OffsetBlock;
        public short UsedBlocks;
        public short Padding;
        public bool IsResourceFile;

        public IMG_TableItem()
        {
        }

        #region Padding
        public int GetPadding
        {
            // Only the low 11 bits hold the padding, 0 to 2047, and the setter keeps the upper
            // bits of Padding.
            get { return Padding & 0x7FF; }
            set { Padding = (short)(Padding & ~0x7FF | value & 0x7FF); }
        }
        #endregion Padding

        public void Read(BinaryReader br)
        {
            RSCFlags = br.ReadUInt32();
            ResourceType = (ResourceType)br.ReadInt32();
            OffsetBlock = br.ReadUInt32();
            UsedBlocks = br.ReadInt16();
            Padding = br.ReadInt16();
            // Values of 0x40000000 and above mark a resource entry; below that, the field is the
            // size.
            IsResourceFile = RSCFlags >= 0x40000000;
            // A resource's size comes from its blocks: 3 blocks with padding 1144 give 6144 - 1144
            // = 5000.
            Size = IsResourceFile ? UsedBlocks * BlockSize - GetPadding : (int)RSCFlags;
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(IsResourceFile ? RSCFlags : (uint)Size);
            bw.Write((int)ResourceType);
            bw.Write(OffsetBlock);
            bw.Write(UsedBlocks);
            bw.Write(Padding);
        }
    }
}
