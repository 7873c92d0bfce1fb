using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace velveVan.FEModule
{
    /// <summary>
    /// Encrypts the server-properties cache that FEServerProperties writes and reads back, with the
    /// framework's AES under a key of the program's own. The text is Base64: a fresh IV followed by
    /// the cipher text.
    /// </summary>
    public static class AESEncryption
    {
        /// <summary>
        /// SHA-256 yields 32 bytes, so Aes runs with a 256-bit key. The key is the same on every
        /// run.
        /// </summary>
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Lanvibex.FEServerProperties.Cache"));

        public static string AESEncrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // A fresh IV per call means the same text encrypts differently each time.
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    // The IV is written before the CryptoStream exists, so it stays in plain form
                    // at the front.
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(data, 0, data.Length);
                    }
                    // This read comes after the using block, because disposing the CryptoStream
                    // writes the final padded block.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string AESDecrypt(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // BlockSize is 128 bits, so the first 16 bytes are the IV. Shorter input makes
                // Array.Copy throw.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                // Only the bytes after the IV are decrypted. A different key or damaged text makes
                // the read fail.
                using (MemoryStream ms = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(cs, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
