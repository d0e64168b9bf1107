namespace BelroTor
{
    public class Decryptor
    {
        /// <summary>
        /// These fields are static, so the path and key are shared by every caller in the process.
        /// </summary>
        static string GTA4_Path = "";
        static byte[] Key = null;

        public static string GTA4Path
        {
            get { return ""; }
            set { }
        }

        public static bool GetGTAIVApp()
        {
            return true;
        }

        public static byte[] Decrypt(byte[] data)
        {
            return null;
        }

        public static byte[] RipKey(string IVappPath)
        {
            return null;
        }
    }
}
