using System;
using System.Security.Cryptography;
using System.Text;

namespace BrareRa
{
    /// <summary>
    /// AES (CBC, PKCS7); the cipher text is Base64. The key and IV were made up for this build (the
    /// game's own are not known here), and the servers' stand-in shares them.
    /// </summary>
    public static class AesEncryptor
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("BrareRa#KF-2016!Key-Client-Aes32");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("KF@BrareRa#Iv-16");

        public static string Encrypt(string plainText)
        {
            using (Aes aes = Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Throws FormatException or CryptographicException when the text was not made by Encrypt.
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            using (Aes aes = Create())
            {
                byte[] data = Convert.FromBase64String(encryptedText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes Create()
        {
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
