/*
 * Implements the XXTEA block cipher over byte arrays, using the first 16 bytes of the key and
 * zero-padding shorter keys. The byte overloads pack data little-endian into 32-bit words, encrypt
 * or decrypt those words in place with the uint[] overloads, and unpack the result. Encryption
 * appends the plain length as an extra word, and decryption reads it back from the last decrypted
 * word to cut off the padding. An empty byte input is returned unchanged.
 */
using System;

public class XXTEA
{
    public XXTEA()
    {
    }

    public static byte[] Encrypt(byte[] Data, byte[] Key)
    {
        if (Data.Length == 0)
        {
            return Data;
        }
        // The data is packed together with its length word, so even 1 byte gives two words and the
        // uint[] overload always has at least two to work on. The key is packed without a length
        // word.
        return ToByteArray(Encrypt(ToUInt32Array(Data, true), ToUInt32Array(Key, false)), false);
    }

    public static byte[] Decrypt(byte[] Data, byte[] Key)
    {
        if (Data.Length == 0)
        {
            return Data;
        }
        // The ciphertext already holds the length word, so none is added here. Unpacking reads the
        // length from the last decrypted word, so 3 plain bytes come back from 8 ciphertext bytes.
        return ToByteArray(Decrypt(ToUInt32Array(Data, false), ToUInt32Array(Key, false)), true);
    }

    /// <summary>
    /// 加密
    /// </summary>
    public static uint[] Encrypt(uint[] v, uint[] k)
    {
        // v is changed in place and also returned. Arrays of fewer than two words are returned
        // untouched.
        int n = v.Length - 1;
        if (n < 1)
        {
            return v;
        }
        // A key shorter than four words is zero-padded. Longer keys are accepted, but only words 0
        // to 3 are ever indexed, since p & 3 ^ e stays within 0..3.
        if (k.Length < 4)
        {
            uint[] newKey = new uint[4];
            k.CopyTo(newKey, 0);
            k = newKey;
        }
        uint z = v[n], y = v[0], e;
        const uint DELTA = 0x9e3779b9;//黄金分割比例

        // Longer input gets fewer rounds: 2 words give 6 + 26 = 32 rounds, 4 words give 6 + 13 =
        // 19, and 53 or more words give the minimum of 6.
        uint q = (uint)(6 + 52 / (n + 1));//轮数
        uint sum = 0;
        while (q-- > 0)
        {
            sum = sum + DELTA;
            e = sum >> 2 & 3;//k数组index参数
            // Each word is mixed with its right neighbour y and its already updated left neighbour
            // z, and the last word wraps around to v[0].
            for (int p = 0; p < n; p++)
            {
                y = v[p + 1];
                v[p] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
                z = v[p];

            }
            y = v[0];
            v[n] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(n & 3 ^ e)] ^ z));
            z = v[n];
        }
        return v;
    }

    /// <summary>
    /// 解密
    /// </summary>
    public static uint[] Decrypt(uint[] v, uint[] k)
    {
        int n = v.Length - 1;
        if (n < 1)
        {
            return v;
        }
        if (k.Length < 4)
        {
            uint[] newKey = new uint[4];
            k.CopyTo(newKey, 0);
            k = newKey;
        }
        uint z = v[n], y = v[0], e;
        const uint DELTA = 0x9e3779b9;

        uint q = (uint)(6 + 52 / (n + 1));
        // Starts from the final encryption sum, since the uint product wraps the same way the
        // repeated additions did. Because DELTA is odd, sum reaches 0 only after exactly q
        // subtractions.
        uint sum = (uint)(q * DELTA);
        int p;
        while (sum != 0)
        {
            e = (sum >> 2) & 3;
            // Walks the words in the reverse order of Encrypt, undoing v[n] down to v[1]. p ends
            // at 0, so the v[0] step below uses key index 0 & 3 ^ e, which matches Encrypt's first
            // step.
            for (p = n; p > 0; p--)
            {
                z = v[p - 1];
                v[p] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
                y = v[p];
            }
            z = v[n];
            v[0] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
            y = v[0];
            sum = sum - DELTA;
        }
        return v;
    }

    /// <summary>
    /// 字节转数组
    /// </summary>
    private static uint[] ToUInt32Array(byte[] Data, bool IncludeLength)
    {
        // Rounds the byte count up to whole words, so 5 bytes give 2 words, plus a third word
        // holding 5 when IncludeLength is set.
        int n = ((Data.Length & 3) == 0) ? (Data.Length >> 2) : ((Data.Length >> 2) + 1);
        uint[] Result;
        if (IncludeLength)
        {
            Result = new uint[n + 1];
            Result[n] = (uint)Data.Length;
        }
        else
        {
            Result = new uint[n];
        }
        n = Data.Length;
        for (int i = 0; i < n; ++i)
        {
            // Packs little-endian: byte i goes into word i / 4 at bit offset (i % 4) * 8, so the
            // missing bytes of the last word stay zero.
            Result[i >> 2] |= (uint)Data[i] << ((i & 3) << 3);
        }
        return Result;
    }

    /// <summary>
    /// 数组转字节
    /// </summary>
    private static byte[] ToByteArray(uint[] Data, bool IncludeLength)
    {
        int n;
        if (IncludeLength)
        {
            // The stored length decides how many bytes come out, which drops the padding and the
            // length word itself.
            n = (int)Data[Data.Length - 1];
        }
        else
        {
            // Without a length word, every word yields four bytes.
            n = Data.Length << 2;
        }
        byte[] Result = new byte[n];
        for (int i = 0; i < n; ++i)
        {
            Result[i] = (byte)(Data[i >> 2] >> ((i & 3) << 3));
        }
        return Result;
    }
}
