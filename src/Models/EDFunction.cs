/*
 * String encryption helpers: a keyed SHA-256 hash and DES and AES encrypt/decrypt pairs, each
 * producing or consuming Base64 text. DES uses constant key bytes, while AES derives a 32-byte key
 * as the SHA-256 of EDFunctionKey.AES_KEY and a 16-byte IV as the MD5 of EDFunctionKey.AES_IV, so
 * those source strings can be any length. Each encrypt and decrypt method catches every exception
 * and returns its input unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Repository.Models
{
    /// <summary>
    /// Supplies the source strings for AES. They are always hashed before use and never used as raw
    /// key bytes.
    /// </summary>
    public class EDFunctionKey
    {
        public string AES_KEY { get { return "<AES_KEY>"; } }
        public string AES_IV { get { return "<AES_IV>"; } }
    }

    public class EDFunction
    {
        #region 底層Key值
        /// <summary>
        /// DES_KEY and DES_IV are encoded as ASCII, and DES needs exactly 8 bytes for each, so any
        /// other length sends the DES methods into their catch.
        /// </summary>
        private const string SHA256_KEY = "<SHA256_KEY>";
        private const string DES_KEY = "<DESKEY>";
        private const string DES_IV = "<DES_IV>";
        private EDFunctionKey EDFunctionKey = new EDFunctionKey();
        #endregion


        #region  SHA256加密
        public string GetSHA256Encryption(string text)
        {
            string strResult = string.Empty;
            // Encoding.Default is UTF-8 on .NET Core but the system ANSI code page on .NET
            // Framework, so the same key and text can hash differently across runtimes.
            byte[] keyByte = Encoding.Default.GetBytes(SHA256_KEY);
            using (HMACSHA256 hmac = new HMACSHA256(keyByte))
            {
                byte[] originalByte = Encoding.Default.GetBytes(text);
                byte[] hashByte = hmac.ComputeHash(originalByte);
                // HMAC-SHA256 yields 32 bytes, so the result is always 44 Base64 characters. This
                // method has no catch, so a null text throws.
                strResult = Convert.ToBase64String(hashByte);
            }
            return strResult;
        }
        #endregion

        #region DES加解密
        public string DESEncrypt(string text)
        {
            try
            {
                byte[] rgbKey = Encoding.ASCII.GetBytes(DES_KEY);
                byte[] rgbIV = Encoding.ASCII.GetBytes(DES_IV);
                // Text is encoded as UTF-16, which DESDecrypt mirrors. For example, "ab" becomes 4
                // bytes, which PKCS7 pads to one 8-byte block of 12 Base64 characters.
                byte[] byteArray = Encoding.Unicode.GetBytes(text);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cs.Write(byteArray, 0, byteArray.Length);
                // FlushFinalBlock writes the padded last block, and reading ms before it would
                // miss that block.
                cs.FlushFinalBlock();
                byte[] outputbyteArray = ms.ToArray();
                cs.Close();
                ms.Close();
                return Convert.ToBase64String(outputbyteArray);
            }
            catch
            {
                // Any failure returns the input unchanged, including a null text, where GetBytes
                // throws.
                return text;
            }
        }

        public string DESDecrypt(string text)
        {
            try
            {
                byte[] rgbKey = Encoding.ASCII.GetBytes(DES_KEY);
                byte[] rgbIV = Encoding.ASCII.GetBytes(DES_IV);
                // Invalid Base64, or a padding check that fails under this key, throws here or at
                // the flush, and the catch then returns the text as given.
                byte[] byteArray = Convert.FromBase64String(text);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cs.Write(byteArray, 0, byteArray.Length);
                cs.FlushFinalBlock();
                byte[] outputByteArray = ms.ToArray();
                cs.Close();
                ms.Close();
                return Encoding.Unicode.GetString(outputByteArray);
            }
            catch
            {
                return text;
            }
        }
        #endregion

        #region AES加解密
        public string AESEncrypt(string text)
        {
            string EncryptedString = "";
            try
            {
                // The local AES_KEY is the cipher object and AES_IV is the MD5 hasher; only the
                // byte arrays below are the key and IV.
                AesCryptoServiceProvider AES_KEY = new AesCryptoServiceProvider();
                MD5CryptoServiceProvider AES_IV = new MD5CryptoServiceProvider();
                SHA256CryptoServiceProvider key = new SHA256CryptoServiceProvider();
                // SHA-256 gives 32 bytes, which selects AES-256, and MD5 gives 16 bytes, matching
                // the AES block size required for the IV.
                byte[] aeskey = key.ComputeHash(Encoding.UTF8.GetBytes(EDFunctionKey.AES_KEY));
                byte[] aesiv = AES_IV.ComputeHash(Encoding.UTF8.GetBytes(EDFunctionKey.AES_IV));
                byte[] inputByteArray = Encoding.UTF8.GetBytes(text);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, AES_KEY.CreateEncryptor(aeskey, aesiv), CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        cs.FlushFinalBlock();
                        // Read after FlushFinalBlock and inside the using, so the padded final
                        // block is included. A 5-byte input pads to 16 bytes and then 24 Base64
                        // characters.
                        EncryptedString = Convert.ToBase64String(ms.ToArray());
                    }
                }
                return EncryptedString;
            }
            catch
            {
                // Returns the text unchanged; a null text also ends here, because UTF8.GetBytes
                // throws on null.
                return text;
            }
        }

        public string AESDecrypt(string text)
        {
            string EncryptedString = "";
            try
            {
                SymmetricAlgorithm AES_KEY = new AesCryptoServiceProvider();
                MD5CryptoServiceProvider AES_IV = new MD5CryptoServiceProvider();
                SHA256CryptoServiceProvider key = new SHA256CryptoServiceProvider();
                byte[] aeskey = key.ComputeHash(Encoding.UTF8.GetBytes(EDFunctionKey.AES_KEY));
                byte[] aesiv = AES_IV.ComputeHash(Encoding.UTF8.GetBytes(EDFunctionKey.AES_IV));
                // Expects Base64 produced by AESEncrypt. Input that isn't valid Base64 lands in
                // the catch and is returned as given.
                byte[] inputByteArray = Convert.FromBase64String(text);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, AES_KEY.CreateDecryptor(aeskey, aesiv), CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        cs.FlushFinalBlock();
                        EncryptedString = Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
                return EncryptedString;
            }
            catch
            {
                return text;
            }
        }
        #endregion
    }
}
