/*
 * Keeps the entry table as two parallel lists, Items and ItemNames, matched by index, together
 * with the header, whose count and table size are recomputed from those lists before use. Read
 * parses the entries and then the NUL-separated names, and Write emits them in the same order.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace BelroTor
{
    public class IMG_Table
    {
        public const int ItemSize = 16;
        public List<IMG_TableItem> Items;
        public List<string> ItemNames;
        public Header Header;

        public IMG_Table(Header header)
        {
            Header = header;
            Items = new List<IMG_TableItem>();
            ItemNames = new List<string>();
        }

        public uint GetEOFoffsetBlock()
        {
            UpdateHeader();
            // The end of data is the largest entry end block, or the first block after the header
            // and table when that is larger: a 20-byte header plus a 44-byte table gives 63/2048 +
            // 1 = 1.
            return Items.Select(item => item.OffsetBlock + (uint)item.UsedBlocks).Concat(new[] { (uint)((Header.Size + Header.TableSize - 1) / IMG_TableItem.BlockSize + 1) }).Max();
        }

        /// <summary>
        /// Enumerable.Min throws on an empty list.
        /// </summary>
        public uint GetFirstDataOffsetBlock() { return Items.Min(item => item.OffsetBlock); }

        public void UpdateHeader()
        {
            Header.EntryCount = Items.Count;
            // Each entry takes 16 bytes and each name its length plus a NUL, so two five-letter
            // names give 32 + 6 + 6 = 44.
            Header.TableSize = Items.Count * ItemSize + ItemNames.Sum(name => name.Length + 1);
        }

        public int GetIndexByName(string tmp_name)
        {
            // Case-insensitive; returns -1 when the name is absent.
            return ItemNames.FindIndex(name => string.Compare(name, tmp_name, true) == 0);
        }

        public bool Read(BinaryReader br)
        {
            if (Header.Identifier != Header.EncryptedId || Header.Version != Header.CVersion)
                return false;
            for (int i = 0; i < Header.EntryCount; i++)
            {
                Items.Add(new IMG_TableItem());
                Items[i].Read(br);
            }
            // The names fill whatever follows the entries within TableSize; pieces after the
            // EntryCount-th are dropped.
            ItemNames.AddRange(new string(br.ReadChars(Header.TableSize - Header.EntryCount * ItemSize)).Split('\0').Take(Header.EntryCount));
            return true;
        }

        public void Write(BinaryWriter bw)
        {
            UpdateHeader();
            Header.Write(bw);
            Items.ForEach(item => item.Write(bw));
            ItemNames.ForEach(name => bw.Write((name + "\0").ToCharArray()));
        }
    }
}
