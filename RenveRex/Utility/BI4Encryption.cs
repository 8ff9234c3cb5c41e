using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RenveRex.Utility
{
    /// <summary>
    /// Encrypts the credentials handed to the data lake and container jobs with a shared key:
    /// AES-256 with the key's SHA-256 hash, a random IV in front of the cipher text, Base64.
    /// </summary>
    public static class BI4Encryption
    {
        public static string EncryptString(string text, string key)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }
}
