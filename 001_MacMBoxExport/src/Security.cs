using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MacMBoxExport
{
    /// <summary>
    /// Encrypts and decrypts the lines of the config file: AES with a key derived from the given
    /// text, a fresh IV in front of each cipher text, the whole in Base64.
    /// </summary>
    public static class Security
    {
        static byte[] KeyOf(string key)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(key));
        }

        public static string Encrypt(string plain, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = KeyOf(key);
                aes.GenerateIV();
                byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
                byte[] output = new byte[aes.IV.Length + data.Length];
                aes.IV.CopyTo(output, 0);
                data.CopyTo(output, aes.IV.Length);
                return Convert.ToBase64String(output);
            }
        }

        public static string Decrypt(string cipher, string key)
        {
            byte[] input = Convert.FromBase64String(cipher);
            using (Aes aes = Aes.Create())
            {
                aes.Key = KeyOf(key);
                byte[] iv = input.AsSpan(0, 16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(input.AsSpan(16).ToArray(), iv));
            }
        }
    }
}
