/*
 * Decrypts Base64 Triple DES ciphertext back to UTF-8 text, using a key taken from the MD5 hash of
 * the passphrase.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace FT.TradingBL
{
    public static class CommonMethods
    {
        public static string DecryptTDES(string cipherText, string key)
        {
            // Non-Base64 input throws FormatException here, before any key work.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            using (MD5 md5 = MD5.Create())
            using (TripleDES tdes = TripleDES.Create())
            {
                // MD5 gives 16 bytes, a two-key Triple DES key, so one passphrase always maps to
                // one key.
                tdes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = tdes.CreateDecryptor())
                {
                    // A wrong key or corrupt data usually throws CryptographicException when the
                    // padding is removed.
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
                }
            }
        }
    }
}
