using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (CBC, PKCS7) with an HMAC-SHA256 over the IV and cipher bytes. Both keys come from
/// SHA-512 of the key string's UTF-8 bytes (first half AES, second half HMAC). The output is
/// Base64 of IV (16 bytes) + cipher bytes + HMAC (32 bytes), so it is plain ASCII. Decrypt answers
/// an empty string for a wrong key, damaged data or text that is not Base64.
/// </summary>
public static class Cipher
{
    private const int IvSize = 16;
    private const int MacSize = 32;

    public static string Encrypt(string plainText, string key)
    {
        byte[] aesKey;
        byte[] macKey;
        DeriveKeys(key, out aesKey, out macKey);

        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            aes.GenerateIV();
            byte[] cipherBytes = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV, PaddingMode.PKCS7);

            byte[] result = new byte[IvSize + cipherBytes.Length + MacSize];
            Buffer.BlockCopy(aes.IV, 0, result, 0, IvSize);
            Buffer.BlockCopy(cipherBytes, 0, result, IvSize, cipherBytes.Length);
            byte[] mac = HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(result, 0, IvSize + cipherBytes.Length));
            Buffer.BlockCopy(mac, 0, result, IvSize + cipherBytes.Length, MacSize);

            return Convert.ToBase64String(result);
        }
    }

    public static string Decrypt(string cipherText, string key)
    {
        byte[] aesKey;
        byte[] macKey;
        DeriveKeys(key, out aesKey, out macKey);

        byte[] data;
        try
        {
            data = Convert.FromBase64String(cipherText ?? string.Empty);
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        int cipherLength = data.Length - IvSize - MacSize;
        if (cipherLength <= 0 || cipherLength % 16 != 0)
        {
            return string.Empty;
        }

        byte[] expectedMac = HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(data, 0, IvSize + cipherLength));
        if (!CryptographicOperations.FixedTimeEquals(expectedMac, new ReadOnlySpan<byte>(data, IvSize + cipherLength, MacSize)))
        {
            return string.Empty;
        }

        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            byte[] iv = new byte[IvSize];
            Buffer.BlockCopy(data, 0, iv, 0, IvSize);
            byte[] plainBytes = aes.DecryptCbc(new ReadOnlySpan<byte>(data, IvSize, cipherLength), iv, PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }

    private static void DeriveKeys(string key, out byte[] aesKey, out byte[] macKey)
    {
        byte[] hash = SHA512.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
        aesKey = new byte[32];
        macKey = new byte[32];
        Buffer.BlockCopy(hash, 0, aesKey, 0, 32);
        Buffer.BlockCopy(hash, 32, macKey, 0, 32);
    }
}
