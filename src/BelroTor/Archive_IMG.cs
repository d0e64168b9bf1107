/*
 * Reads and edits an IMG archive in place. Open loads the header and entry table, decrypting both
 * when the first four bytes differ from Header.EncryptedId, and the edit methods then change that
 * table in memory. Add, Rename, Replace and Delete each end in Run, which does the per-item work,
 * moves a progress bar and then rewrites the table at the start of the file. Rebuild instead
 * copies every item into a fresh file. The Validate_ methods return an XOutput for the first
 * problem found, and a null result means success throughout. Open must succeed first, since every
 * other call uses Table and ArchivePath.
 */
using System;
using System.IO;
using System.Windows.Forms;
using static BelroTor.IMG_TableItem;

namespace BelroTor
{
    public class Archive_IMG
    {
        public IMG_Table Table;
        public string ArchivePath;

        public Archive_IMG()
        {
        }

        /// <summary>
        /// Recomputes the table size, moves to the end of the file any item whose data starts
        /// inside the header and table region, then writes the header and table from byte 0.
        /// File.OpenWrite does not truncate, so item data after the table stays. Returns null for
        /// success.
        /// </summary>
        private XOutput CalculateOffsetsAndCreateTable()
        {
            Table.UpdateHeader();
            foreach (IMG_TableItem item in Table.Items)
                if (item.OffsetBlock * BlockSize < Header.Size + Table.Header.TableSize)
                    WriteData(ArchivePath, item, Table.GetEOFoffsetBlock(), null);
            using (BinaryWriter bw = new BinaryWriter(File.OpenWrite(ArchivePath)))
                Table.Write(bw);
            return null;
        }

        /// <summary>
        /// A non-null tmp_invalid skips both the loop and the table write and is returned
        /// unchanged. Otherwise tmp_action runs for indexes 0 to tmp_count-1 and then the table is
        /// rewritten. With tmp_count 0, as in Delete, the progress bar is never touched, so it may
        /// be null. Any exception becomes an XOutput with IsException set.
        /// </summary>
        private XOutput Run(XOutput tmp_invalid, int tmp_count, ProgressBar tmp_pb, Action<int> tmp_action)
        {
            try
            {
                for (int i = 0; tmp_invalid == null && i < tmp_count; i++)
                {
                    tmp_action(i);
                    tmp_pb.Maximum = tmp_count;
                    tmp_pb.Value = i + 1;
                }
                return tmp_invalid ?? CalculateOffsetsAndCreateTable();
            }
            catch (Exception e)
            {
                return new XOutput(e.Message, null, true);
            }
        }

        /// <summary>
        /// Writes the item's bytes at block tmp_offsetBlock of tmp_path and points the item there.
        /// When tmp_data is null, the current bytes are read from ArchivePath, which is how Rebuild
        /// copies from the old archive into a new file.
        /// </summary>
        private void WriteData(string tmp_path, IMG_TableItem tmp_item, uint tmp_offsetBlock, byte[] tmp_data)
        {
            tmp_data = tmp_data ?? ExtractBytes(tmp_item.OffsetBlock * BlockSize, tmp_item.Size);
            // Pads with zeros to whole 2048-byte blocks, since -length & 0x7FF is the gap to the
            // next multiple: 5000 bytes get 1144 more and fill 3 blocks, while 4096 bytes get
            // none.
            Array.Resize(ref tmp_data, tmp_data.Length + (-tmp_data.Length & 0x7FF));
            using (FileStream fs = File.OpenWrite(tmp_path))
            {
                fs.Position = tmp_offsetBlock * BlockSize;
                fs.Write(tmp_data, 0, tmp_data.Length);
            }
            tmp_item.OffsetBlock = tmp_offsetBlock;
        }

        /// <summary>
        /// Returns an XOutput carrying the first value that tmp_isWrong accepts, or null when none
        /// does.
        /// </summary>
        private XOutput Check(string[] tmp_values, Predicate<string> tmp_isWrong, string tmp_message)
        {
            int index = Array.FindIndex(tmp_values, tmp_isWrong);
            return index < 0 ? null : new XOutput(tmp_message, tmp_values[index], false);
        }

        public BelroTor.XOutput Validate_Add(string[] tmp_filePaths)
        {
            return Check(tmp_filePaths, path => !File.Exists(path), "File not found") ?? Check(tmp_filePaths, path => Table.GetIndexByName(Path.GetFileName(path)) >= 0, "Name in archive");
        }

        public BelroTor.XOutput Validate_Delete(string[] tmp_fileNames, string tmp_backupdir)
        {
            // A null or empty backup folder passes; only a non-empty path that is not an existing
            // directory fails.
            return Check(tmp_fileNames, name => Table.GetIndexByName(name) < 0, "Not in archive") ?? Check(new[] { tmp_backupdir }, dir => !string.IsNullOrEmpty(dir) && !Directory.Exists(dir), "Folder not found");
        }

        public BelroTor.XOutput Validate_Rename(string[] tmp_oldNames, string[] tmp_newNames)
        {
            if (tmp_oldNames.Length != tmp_newNames.Length)
                return new XOutput("Counts differ", null, false);
            // Each new name is checked against the names currently in the table.
            return Validate_Delete(tmp_oldNames, null) ?? Check(tmp_newNames, name => string.IsNullOrEmpty(name) || Table.GetIndexByName(name) >= 0, "Empty or in archive");
        }

        public BelroTor.XOutput Validate_Replace(string[] tmp_filePaths, string[] tmp_fileNames, string tmp_backupdir)
        {
            if (tmp_filePaths.Length != tmp_fileNames.Length)
                return new XOutput("Counts differ", null, false);
            return Check(tmp_filePaths, path => !File.Exists(path), "File not found") ?? Validate_Delete(tmp_fileNames, tmp_backupdir);
        }

        public bool Open(string archivePath)
        {
            try
            {
                ArchivePath = archivePath;
                byte[] data = ExtractBytes(0, Header.Size);
                // Any first value other than EncryptedId marks the archive as encrypted, and then
                // the key from Decryptor is needed.
                bool encrypted = BitConverter.ToUInt32(data, 0) != Header.EncryptedId;
                if (encrypted && !Decryptor.GetGTAIVApp())
                    return false;
                // The same lambda decrypts the header and the table separately, so each is
                // decrypted from its own start.
                Func<byte[], BinaryReader> read = tmp_data => new BinaryReader(new MemoryStream(encrypted ? Decryptor.Decrypt(tmp_data) : tmp_data));
                Table = new IMG_Table(new Header());
                Table.Header.Read(read(data));
                // The table length comes from the header just read, which is why the header has to
                // be read first.
                return Table.Read(read(ExtractBytes(Header.Size, Table.Header.TableSize)));
            }
            catch
            {
                return false;
            }
        }

        public byte[] ExtractBytes(uint tmp_offset, int tmp_size)
        {
            using (FileStream fs = File.OpenRead(ArchivePath))
            {
                fs.Position = tmp_offset;
                // ReadBytes returns fewer bytes than asked when the file ends early.
                return new BinaryReader(fs).ReadBytes(tmp_size);
            }
        }

        public BelroTor.XOutput Add(string[] tmp_filePaths, bool tmp_doValidate, ProgressBar tmp_pb)
        {
            if (tmp_doValidate && Validate_Add(tmp_filePaths) is XOutput output)
                return output;
            // New entries start blank. Replace fills them by writing each file at the current end
            // of data, and it does not validate again.
            string[] names = Array.ConvertAll(tmp_filePaths, Path.GetFileName);
            Table.ItemNames.AddRange(names);
            Table.Items.AddRange(Array.ConvertAll(names, name => new IMG_TableItem()));
            return Replace(tmp_filePaths, names, false, tmp_pb);
        }

        public BelroTor.XOutput Rebuild(int tmp_requiredGap, ProgressBar tmp_pb)
        {
            string path = ArchivePath + ".new";
            try
            {
                // The zeros reserve room for the header, the table and tmp_requiredGap spare
                // bytes, so a later, larger table still fits before the first item.
                File.WriteAllBytes(path, new byte[Header.Size + Table.Header.TableSize + tmp_requiredGap]);
                tmp_pb.Maximum = Table.Items.Count;
                for (int i = 0; i < Table.Items.Count; i++)
                {
                    // Each item goes at the first whole block after the current end of the new
                    // file: a 320-byte file gives 319/2048 + 1 = block 1, which is byte 2048.
                    // WriteData's padding keeps later lengths in whole blocks.
                    WriteData(path, Table.Items[i], (uint)((new FileInfo(path).Length - 1) / BlockSize + 1), null);
                    tmp_pb.Value = i + 1;
                }
                using (BinaryWriter bw = new BinaryWriter(File.OpenWrite(path)))
                    Table.Write(bw);
                // Swaps the new file in over the archive, keeping no backup file.
                File.Replace(path, ArchivePath, null);
            }
            catch (Exception e)
            {
                return new XOutput(e.Message, null, true);
            }
            return null;
        }

        public BelroTor.XOutput Delete(string[] tmp_fileNames, bool tmp_doValidate)
        {
            XOutput output = tmp_doValidate ? Validate_Delete(tmp_fileNames, null) : null;
            if (output == null)
                foreach (string name in tmp_fileNames)
                {
                    // Items is removed first because both lookups go through ItemNames, and
                    // removing the name first would make the second lookup miss. Only the entry is
                    // removed; its data bytes stay in the file until Rebuild.
                    Table.Items.RemoveAt(Table.GetIndexByName(name));
                    Table.ItemNames.RemoveAt(Table.GetIndexByName(name));
                }
            return Run(output, 0, null, null);
        }

        public BelroTor.XOutput Rename(string[] tmp_oldNames, string[] tmp_newNames, bool tmp_doValidate, ProgressBar tmp_pb)
        {
            // Only the name list changes; Run then rewrites the table, whose size follows the new
            // name lengths.
            return Run(tmp_doValidate ? Validate_Rename(tmp_oldNames, tmp_newNames) : null, tmp_oldNames.Length, tmp_pb, i => Table.ItemNames[Table.GetIndexByName(tmp_oldNames[i])] = tmp_newNames[i]);
        }

        public BelroTor.XOutput Replace(string[] tmp_filePaths, string[] tmp_fileNames, bool tmp_doValidate, ProgressBar tmp_pb)
        {
            return Run(tmp_doValidate ? Validate_Replace(tmp_filePaths, tmp_fileNames, null) : null, tmp_filePaths.Length, tmp_pb, i =>
            {
                IMG_TableItem item = Table.Items[Table.GetIndexByName(tmp_fileNames[i])];
                byte[] data = File.ReadAllBytes(tmp_filePaths[i]);
                // Fills the entry's resource flags, type and resource marker from the file's first
                // bytes; plain files get flags 0 and Generic.
                new ResourceReader().Read(new BinaryReader(new MemoryStream(data)), out item.RSCFlags, out item.ResourceType, out item.IsResourceFile);
                // The offset is the end of the header, the table and every entry, taken before
                // this item's UsedBlocks changes, so the old bytes are left where they were.
                WriteData(ArchivePath, item, Table.GetEOFoffsetBlock(), data);
                item.Size = data.Length;
                item.GetPadding = -data.Length & 0x7FF;
                // For 5000 bytes, the padding is 1144 and UsedBlocks is 6144 / 2048 = 3.
                item.UsedBlocks = (short)((data.Length + item.GetPadding) / BlockSize);
            });
        }
    }
}
