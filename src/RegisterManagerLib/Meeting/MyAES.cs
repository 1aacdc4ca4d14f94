/*
 * Provides an MD5 hex digest and a matching AES encrypt/decrypt pair. dzfpHelper signs request
 * content by hashing it with GetMD5 and encrypting that hash with Encrypt. Encrypt and Decrypt
 * reverse each other when given the same key; both use ECB with PKCS7 padding and carry the
 * ciphertext as Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace RegisterManagerLib.Meeting
{
    public class MyAES
    {
        /// <summary>
        /// 加密算法
        /// </summary>
        /// <param name="myString"></param>
        /// <returns></returns>
        public static string GetMD5(string myString)
        {
            MD5 myMD5 = new MD5CryptoServiceProvider();
            byte[] data = System.Text.Encoding.UTF8.GetBytes(myString);
            byte[] dataMD5 = myMD5.ComputeHash(data);
            string myStringMD5 = null;
            // Each of the 16 hash bytes adds two lowercase hex digits, so the result is always 32
            // characters, even for empty input.
            for (int i = 0; i < dataMD5.Length; i++)
            {
                myStringMD5 += dataMD5[i].ToString("x2");
            }
            return myStringMD5;
        }
        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            // The UTF-8 bytes of key are used directly as the AES key, so the key must encode to
            // 16, 24 or 32 bytes, or setting Key throws.
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            // Example: a 32-character MD5 hex string is 32 bytes. PKCS7 adds one full 16-byte
            // block, giving 48 bytes, which is 64 Base64 characters.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string toDecrypt, string key)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            // Throws FormatException when toDecrypt is not valid Base64, before any decryption is
            // tried.
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return System.Text.Encoding.UTF8.GetString(resultArray);
        }
    }
}
