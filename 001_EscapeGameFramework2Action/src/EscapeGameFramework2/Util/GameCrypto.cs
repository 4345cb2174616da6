/*
 * The key string is UTF-8 encoded and hashed into a 32-byte key, so the cipher runs as AES-256 in
 * CBC mode with the default PKCS7 padding. Decrypt expects exactly the layout Encrypt produces.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EscapeGameFrameWork2.Util
{
    /// <summary>
    /// セーブデータの暗号化（AES、キーから SHA-256 で鍵を作り、先頭に IV を付けて Base64 にする）
    /// </summary>
    public static class GameCrypto
    {
        /// <summary>
        /// 文字列を暗号化する。
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                // A new random IV on every call means encrypting the same text twice gives
                // different strings.
                aes.GenerateIV();
                byte[] body = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                byte[] data = new byte[aes.IV.Length + body.Length];
                aes.IV.CopyTo(data, 0);
                body.CopyTo(data, aes.IV.Length);
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// 暗号化された文字列を復号する（キー違い・破損は例外）。
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                // 16 is the AES IV size. Decoded data shorter than 16 bytes throws
                // ArgumentOutOfRangeException here.
                byte[] iv = data.AsSpan(0, 16).ToArray();
                // A wrong key usually fails the padding check with a CryptographicException.
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16).ToArray(), iv));
            }
        }
    }
}
