// Stand-in for the core library's configuration encryption (see README.md): AES with a key of
// this stand-in's own and a random IV written before the cipher text.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NemesisCore
{
    public class ConfigEncryption
    {
        private static readonly byte[] s_key = SHA256.HashData(Encoding.UTF8.GetBytes("NemesisCore stand-in configuration key"));

        public bool EncryptFile(Stream plain, Stream output)
        {
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = s_key;
                    aes.GenerateIV();
                    output.Write(aes.IV, 0, aes.IV.Length);
                    plain.Position = 0;
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write, true))
                    {
                        plain.CopyTo(crypto);
                    }
                }

                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is CryptographicException || exception is NotSupportedException)
            {
                return false;
            }
        }

        public Stream DecryptFile(FileStream fileStream)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                fileStream.ReadExactly(iv);
                aes.Key = s_key;
                aes.IV = iv;

                MemoryStream plain = new MemoryStream();
                using (CryptoStream crypto = new CryptoStream(fileStream, aes.CreateDecryptor(), CryptoStreamMode.Read, true))
                {
                    crypto.CopyTo(plain);
                }

                plain.Position = 0;
                return plain;
            }
        }
    }
}
