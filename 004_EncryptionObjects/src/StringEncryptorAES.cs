using System;
using System.Security.Cryptography;
using System.Text;

namespace EncryptionObjects
{
    /// <summary>
    /// AES in CBC mode with PKCS7 padding. Key and IV are text whose UTF-8 bytes are the AES key
    /// (16, 24 or 32 bytes) and the IV (16 bytes); the ciphertext is Base64 text, so callers can
    /// write it to a file or a text column.
    /// </summary>
    public class StringEncryptorAES : IStringEncryptor
    {
        public string Key { get; set; }
        public string IV { get; set; }

        public string Encrypt(string plainText)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(Transform(plainBytes, true));
        }

        /// <summary>
        /// A key or IV other than the one used to encrypt throws a CryptographicException on the
        /// padding, or returns text that is not the original.
        /// </summary>
        public string Decrypt(string encryptedText)
        {
            byte[] plainBytes = Transform(Convert.FromBase64String(encryptedText), false);
            return Encoding.UTF8.GetString(plainBytes);
        }

        private byte[] Transform(byte[] input, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(Key);
                aes.IV = Encoding.UTF8.GetBytes(IV);
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }
    }
}
