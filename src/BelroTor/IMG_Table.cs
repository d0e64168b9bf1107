using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BelroTor
{
    public class IMG_Table
    {
        /// <summary>
        /// ItemSize 16 equals IMG_TableItem's Size, RSCFlags and OffsetBlock at 4 bytes each plus
        /// UsedBlocks and Padding at 2 each.
        /// </summary>
        public const int ItemSize = 16;
        public List<IMG_TableItem> Items;
        public List<string> ItemNames;
        public Header Header;

        public IMG_Table(Header header)
        {
        }

        public uint GetEOFoffsetBlock() { return 0; }

        public uint GetFirstDataOffsetBlock() { return 0; }

        public void UpdateHeader()
        {
        }

        public int GetIndexByName(string tmp_name)
        {
            return 0;
        }

        public bool Read(BinaryReader br)
        {
            return true;
        }

        public void Write(BinaryWriter bw)
        {
        }
    }
}
