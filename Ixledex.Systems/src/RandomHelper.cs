/*
 * Computes and checks Base64 HMAC-SHA384 signatures over byte payloads, with the key given either
 * as text or as raw bytes. It also produces random byte arrays and Base64 strings from the
 * platform's cryptographic generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Ixledex.Systems;

public class RandomHelper
{
    public static string HMACSHA384Encode(string key, byte[] raw)
    {
        // The text key is turned into bytes with Encoding.Default, so the byte-key overload gives
        // the same signature only when it is passed those same bytes.
        var keyBytes = Encoding.Default.GetBytes(key);
        using var hmac = new HMACSHA384(keyBytes);
        hmac.ComputeHash(raw);

        return Convert.ToBase64String(hmac.Hash!, Base64FormattingOptions.None);
    }

    public static bool IsHMACSHA384MessageValid(string key, byte[] raw, string signature)
    {
        var newSignature = HMACSHA384Encode(key, raw);

        // The signature must match the Base64 text exactly, including case and padding; the
        // comparison takes the same time wherever the texts differ.
        return signature != null && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(signature), Encoding.UTF8.GetBytes(newSignature));
    }

    public static string HMACSHA384Encode(byte[] key, byte[] raw)
    {
        using var hmac = new HMACSHA384(key);
        hmac.ComputeHash(raw);

        return Convert.ToBase64String(hmac.Hash!, Base64FormattingOptions.None);
    }

    public static bool IsHMACSHA384MessageValid(byte[] key, byte[] raw, string signature)
    {
        var newSignature = HMACSHA384Encode(key, raw);

        // A null signature yields false.
        return signature != null && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(signature), Encoding.UTF8.GetBytes(newSignature));
    }

    /// <summary>
    /// 32 random bytes encode to 44 Base64 characters, and the first 32 of them are kept.
    /// </summary>
    public static string GenerateSalt() => Generate().Substring(0, 32);

    public static string Generate(int length = 32) => Convert.ToBase64String(GenerateRaw(length), Base64FormattingOptions.None);

    public static byte[] GenerateRaw(int length = 32)
    {
        var data = new byte[length];
        // Every byte gets a value from 1 to 255, so zero never appears.
        new RNGCryptoServiceProvider().GetNonZeroBytes(data);

        return data;
    }
}
