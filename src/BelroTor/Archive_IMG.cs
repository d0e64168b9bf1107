using System.Windows.Forms;

namespace BelroTor
{
    public class Archive_IMG
    {
        public IMG_Table Table;
        public string ArchivePath;

        public Archive_IMG()
        {
        }

        private XOutput CalculateOffsetsAndCreateTable()
        {
            return null;
        }

        public BelroTor.XOutput Validate_Add(string[] tmp_filePaths)
        {
            return null;
        }

        /// <summary>
        /// Unlike Delete itself, this validation also takes a backup directory.
        /// </summary>
        public BelroTor.XOutput Validate_Delete(string[] tmp_fileNames, string tmp_backupdir)
        {
            return null;
        }

        public BelroTor.XOutput Validate_Rename(string[] tmp_oldNames, string[] tmp_newNames)
        {
            return null;
        }

        public BelroTor.XOutput Validate_Replace(string[] tmp_filePaths, string[] tmp_fileNames, string tmp_backupdir)
        {
            return null;
        }

        public bool Open(string archivePath)
        {
            return true;
        }

        /// <summary>
        /// The offset is unsigned but the size is a signed int, so one call can never ask for more
        /// than int.MaxValue bytes.
        /// </summary>
        public byte[] ExtractBytes(uint tmp_offset, int tmp_size)
        {
            return null;
        }

        /// <summary>
        /// The ProgressBar is a Windows Forms control, so this and the other progress-reporting
        /// operations must run on the thread that created it.
        /// </summary>
        public BelroTor.XOutput Add(string[] tmp_filePaths, bool tmp_doValidate, ProgressBar tmp_pb)
        {
            return null;
        }

        public BelroTor.XOutput Rebuild(int tmp_requiredGap, ProgressBar tmp_pb)
        {
            return null;
        }

        public BelroTor.XOutput Delete(string[] tmp_fileNames, bool tmp_doValidate)
        {
            return null;
        }

        public BelroTor.XOutput Rename(string[] tmp_oldNames, string[] tmp_newNames, bool tmp_doValidate, ProgressBar tmp_pb)
        {
            return null;
        }

        public BelroTor.XOutput Replace(string[] tmp_filePaths, string[] tmp_fileNames, bool tmp_doValidate, ProgressBar tmp_pb)
        {
            return null;
        }
    }
}
