/*
 * Holds the 20-byte archive header and reads or writes it field by field in file order:
 * identifier, version, entry count, table size, item size, then a 16-bit field carried through
 * unchanged.
 */
using System.IO;

namespace BelroTor
{
    public class Header
    {
        public const uint EncryptedId = 0xA94E2A52U;
        public const int CVersion = 3;
        /// <summary>
        /// Matches the bytes read and written: four 4-byte fields and two 2-byte fields.
        /// </summary>
        public const int Size = 20;
        public uint Identifier;
        public int Version;
        public int EntryCount;
        public int TableSize;
        public short TableItemsSize;
        private short Unknown;

        public Header()
        {
        }

        public void Read(BinaryReader br)
        {
            Identifier = br.ReadUInt32();
            Version = br.ReadInt32();
            EntryCount = br.ReadInt32();
            TableSize = br.ReadInt32();
            TableItemsSize = br.ReadInt16();
            Unknown = br.ReadInt16();
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(Identifier);
            bw.Write(Version);
            bw.Write(EntryCount);
            bw.Write(TableSize);
            bw.Write(TableItemsSize);
            bw.Write(Unknown);
        }
    }
}
