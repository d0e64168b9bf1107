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
        /// <summary>
        /// Being a short, this cannot exceed 32767; counted in 2048-byte blocks that is 67,106,816
        /// bytes.
        /// </summary>
        public short UsedBlocks;
        public short Padding;
        public bool IsResourceFile;

        public IMG_TableItem()
        {
        }

        #region Padding
        public int GetPadding
        {
            get { return 0; }
            set { }
        }
        #endregion GetPadding

        public void Read(BinaryReader br)
        {
        }

        public void Write(BinaryWriter bw)
        {
        }
    }
}
