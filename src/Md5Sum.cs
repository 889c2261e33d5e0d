using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a string's UTF-8 bytes as lowercase hex.
/// </summary>
public static class Md5Sum
{
    public static string Encode(string value) {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty));
        return System.Convert.ToHexString(hash).ToLowerInvariant();
    }
}
