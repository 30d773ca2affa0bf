using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Quadanix.Library.Helpers
{
    /// <summary>
    /// AES encryption of passwords and tokens as Base64 text. An empty key or IV means the default
    /// one, which the program sets at start from the settings Varification:Key and Varification:IV,
    /// so values encrypted with those settings and with the defaults agree.
    /// </summary>
    public static class AesEncryption
    {
        public static string DefaultKey { get; set; } = string.Empty;
        public static string DefaultIV { get; set; } = string.Empty;

        public static string Encrypt(string plainText, string? key = "", string? iv = "")
        {
            using var aes = Create(key, iv);
            var bytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }

        public static string Decrypt(string cipherText, string? key = "", string? iv = "")
        {
            using var aes = Create(key, iv);
            var bytes = Convert.FromBase64String(cipherText);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }

        public static string DoubleEncryption(string plainText) => Encrypt(Encrypt(plainText));

        public static T DoubleDecryption<T>(string cipherText)
        {
            var plainText = Decrypt(Decrypt(cipherText));
            return typeof(T) == typeof(string) ? (T)(object)plainText : JsonConvert.DeserializeObject<T>(plainText)!;
        }

        /// <summary>
        /// A random code of the given length drawn from the given characters.
        /// </summary>
        public static string GenerateCode(int length, string characters) =>
            new string(RandomNumberGenerator.GetItems<char>(characters, length));

        private static Aes Create(string? key, string? iv)
        {
            key = string.IsNullOrEmpty(key) ? DefaultKey : key;
            iv = string.IsNullOrEmpty(iv) ? DefaultIV : iv;
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
                throw new InvalidOperationException("The AES key and IV are not configured (Varification:Key, Varification:IV).");
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            aes.IV = SHA256.HashData(Encoding.UTF8.GetBytes(iv))[..16];
            return aes;
        }
    }
}
