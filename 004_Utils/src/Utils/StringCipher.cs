/*
 * Encrypts a string with AES under a key derived from a pass phrase, and reverses it. Encrypt
 * writes the salt, the IV and the cipher text into one buffer. Decrypt reads them back from the
 * same offsets, so both must agree on SaltSize, Iterations and key length.
 */
namespace Utils
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// AES-256 with a key derived from the pass phrase; the random salt and IV are stored in front
    /// of the cipher text, and the whole is Base64.
    /// </summary>
    public static class StringCipher
    {
        const int SaltSize = 16;
        /// <summary>
        /// Changing this or SaltSize makes earlier cipher text undecryptable, since Decrypt derives
        /// its key with the same values.
        /// </summary>
        const int Iterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (Aes aes = CreateAes(passPhrase, salt))
            using (var stream = new MemoryStream())
            {
                // A fresh IV on each call, together with the random salt, makes every output
                // differ even for equal plain texts and pass phrases.
                aes.GenerateIV();
                stream.Write(salt, 0, salt.Length);
                stream.Write(aes.IV, 0, aes.IV.Length);
                // The CryptoStream must be disposed before stream.ToArray, so that its final
                // padded block is flushed into stream.
                using (var cryptoStream = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                    cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                }

                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Throws CryptographicException when the text was encrypted under another pass phrase.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            Array.Copy(cipherBytes, salt, SaltSize);

            using (Aes aes = CreateAes(passPhrase, salt))
            {
                // The IV length equals the AES block size, 128 bits or 16 bytes. The encrypted
                // data therefore starts at offset 16 + 16 = 32.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipherBytes, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                using (var stream = new MemoryStream(cipherBytes, offset, cipherBytes.Length - offset))
                using (var cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cryptoStream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            using (var keyBytes = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
            {
                // Taking 32 bytes gives a 256-bit key. The same pass phrase, salt and iteration
                // count always derive the same key, which is what lets Decrypt rebuild it.
                aes.Key = keyBytes.GetBytes(32);
            }

            return aes;
        }
    }
}
