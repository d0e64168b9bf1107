/*
 * Finds the 32-byte archive key inside GTAIV.exe under GTA4Path, keeps it in a static field and
 * uses it to decrypt byte arrays in place. GetGTAIVApp must succeed before Decrypt, which relies
 * on the cached key.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace BelroTor
{
    public class Decryptor
    {
        static string GTA4_Path = "";
        static byte[] Key = null;

        public static string GTA4Path
        {
            get { return GTA4_Path; }
            set { GTA4_Path = value; }
        }

        public static bool GetGTAIVApp()
        {
            // The file is searched only until the key is found; a null result leaves Key null, so
            // the next call searches again.
            return (Key = Key ?? RipKey(Path.Combine(GTA4_Path, "GTAIV.exe"))) != null;
        }

        public static byte[] Decrypt(byte[] data)
        {
            // Rijndael's default 128-bit block with ECB and no padding decrypts only the
            // 16-byte-aligned prefix, sixteen times over the same array, and returns that array.
            ICryptoTransform aes = new RijndaelManaged { Key = Key, Mode = CipherMode.ECB, Padding = PaddingMode.None }.CreateDecryptor();
            for (int i = 0; i < 16; i++)
                aes.TransformBlock(data, 0, data.Length & ~15, data, 0);
            return data;
        }

        public static byte[] RipKey(string IVappPath)
        {
            byte[] data = File.Exists(IVappPath) ? File.ReadAllBytes(IVappPath) : new byte[0];
            SHA1 sha = SHA1.Create();
            // Slides a 32-byte window one byte at a time and returns the first window whose SHA-1
            // hex string equals the fixed value. A missing file gives an empty array and a null
            // result.
            for (int i = 0; i + 32 <= data.Length; i++)
                if (BitConverter.ToString(sha.ComputeHash(data, i, 32)) == "DE-A3-75-EF-1E-6E-F2-22-3A-12-21-C2-C5-75-C4-7B-F1-7E-FA-5E")
                    return data.Skip(i).Take(32).ToArray();
            return null;
        }
    }
}
