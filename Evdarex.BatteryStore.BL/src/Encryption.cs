/*
 * Encrypts strings to Base64 and back with Rijndael in CBC mode. Both methods derive the same
 * 32-byte key from a fixed password and salt with Rfc2898DeriveBytes and use the same fixed IV.
 * Decrypt therefore reverses Encrypt only while those three values stay unchanged. Encrypt
 * zero-pads to the block size, and Decrypt reads without padding and trims the trailing zero
 * characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Evdarex.BatteryStore.BL
{
    public class Encryption
    {
        private static readonly string PasswordHash = "PASSWORD_PLACEHOLDER";
        private static readonly string SaltKey = "SALT_PLACEHOLDER";
        /// <summary>
        /// Its ASCII bytes are the IV, so it must stay 16 characters to match the default 128-bit
        /// Rijndael block.
        /// </summary>
        private static readonly string VIKey = "IV_PLACEHOLDER16";

        public static string Encrypt(string plainText)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey));
            byte[] keyBytes = password.GetBytes(32);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            // Pads the last block with zero bytes, e.g. a 3-byte text becomes one 16-byte block
            // and a 24-character Base64 string.
            symmetricKey.Padding = PaddingMode.Zeros;

            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));

            byte[] cipherTextBytes;
            using (MemoryStream memStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    cipherTextBytes = memStream.ToArray();
                    cryptoStream.Close();
                }
                memStream.Close();
            }

            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string encryptedText)
        {
            byte[] cipherTextBytes = Convert.FromBase64String(encryptedText);
            Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey));

            byte[] keyBytes = password.GetBytes(32);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            // No padding is removed here; the zeros that Encrypt added come out as NUL characters
            // and are trimmed below.
            symmetricKey.Padding = PaddingMode.None;

            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));

            MemoryStream memStream = new MemoryStream(cipherTextBytes);
            CryptoStream crypStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);

            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            int decryptedCount = crypStream.Read(plainTextBytes, 0, plainTextBytes.Length);

            memStream.Close();
            crypStream.Close();

            // Trimming also drops any NUL characters that ended the original text.
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedCount).TrimEnd("\0".ToCharArray());
        }
    }
}
