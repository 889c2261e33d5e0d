/*
 * Encrypts and decrypts with DES, using an ASCII key and IV, and passes the ciphertext around as
 * Base64. Both encrypt overloads share DESEncryptHandle, which writes the bytes through a
 * CryptoStream into a MemoryStream. DESDecrypt undoes DESEncrypt(string) by decoding the Base64,
 * decrypting, and reading the result as UTF-8. Both sides must be given the same key and IV.
 */
using System;
using System.Security;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class CryptUtility
{
    public CryptUtility()
    {
    }
    /// <summary>
    /// DES加密字符串
    /// </summary>
    /// <param name="strPlain">待加密的字符串</param>
    /// <param name="strDESKey">加密密钥,要求为8位</param>
    /// <param name="strDESIV">初始化向量,要求为8位</param>
    /// <returns>加密后的Base64字符串</returns>
    public static string DESEncrypt(string strPlain, string strDESKey, string strDESIV)
    {
        byte[] inputByteArray = Encoding.UTF8.GetBytes(strPlain);
        return Convert.ToBase64String(DESEncryptHandle(inputByteArray, strDESKey, strDESIV));
    }

    static byte[] DESEncryptHandle(byte[] inputByteArray, string strDESKey, string strDESIV)
    {
        // ASCII gives one byte per character, so an 8-character key becomes the 8-byte key that
        // DES needs. A key or IV of another length makes CreateEncryptor throw.
        byte[] key = Encoding.ASCII.GetBytes(strDESKey);
        byte[] iv = Encoding.ASCII.GetBytes(strDESIV);
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, DES.CreateEncryptor(key, iv), CryptoStreamMode.Write);
        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        // Pads and writes the final block. Without this call, the last partial block never reaches
        // mStream. With the provider's default PKCS7 padding, a 5-byte input gives 8 bytes and an
        // 8-byte input gives 16.
        cStream.FlushFinalBlock();
        cStream.Close();
        byte[] val = mStream.ToArray();
        mStream.Close();
        return val;
    }

    public static byte[] DESEncrypt(byte[] inputByteArray, string strDESKey, string strDESIV)
    {
        byte[] val = DESEncryptHandle(inputByteArray, strDESKey, strDESIV);
        // Returns the UTF-8 bytes of the Base64 text, not the raw ciphertext: 8 cipher bytes
        // become 12 Base64 characters, so 12 bytes.
        string retStr = Convert.ToBase64String(val);
        return Encoding.UTF8.GetBytes(retStr);
    }
    /// <summary>
    /// DES解密字符串
    /// </summary>
    /// <param name="strCipher">待解密的Base64字符串</param>
    /// <param name="strDESKey">解密密钥,要求为8位,和加密密钥相同</param>
    /// <param name="strDESIV">初始化向量,和加密时相同</param>
    /// <returns>解密后的字符串</returns>
    public static string DESDecrypt(string strCipher, string strDESKey, string strDESIV)
    {
        byte[] key = Encoding.ASCII.GetBytes(strDESKey);
        byte[] iv = Encoding.ASCII.GetBytes(strDESIV);
        byte[] inputByteArray = Convert.FromBase64String(strCipher);

        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(key, iv), CryptoStreamMode.Write);
        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        cStream.FlushFinalBlock();
        // The plaintext is read after FlushFinalBlock, which removes the padding.
        string val = Encoding.UTF8.GetString(mStream.ToArray());
        cStream.Close();
        mStream.Close();
        return val;
    }
}
