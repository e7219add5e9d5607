// Stand-in for ZPlayerPrefs: ints kept AES-encrypted in UnityEngine.PlayerPrefs under key names hashed with HMAC, both keyed by PBKDF2 of the password and salt given to Initialize.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static byte[] aesKey;
    private static byte[] nameKey;
    private static string keyedBy;

    private static void EngineReset()
    {
        aesKey = null;
        nameKey = null;
        keyedBy = null;
    }

    public static void Initialize(string newPassword, string newSalt)
    {
        string id = (newPassword ?? "") + "\n" + (newSalt ?? "");
        if (id == keyedBy && aesKey != null)
        {
            return;
        }
        byte[] salt = SHA256.HashData(Encoding.UTF8.GetBytes(newSalt ?? ""));
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(newPassword ?? ""), salt, 10000, HashAlgorithmName.SHA256, 64);
        aesKey = derived[..32];
        nameKey = derived[32..];
        keyedBy = id;
    }

    private static string StoredName(string key)
    {
        if (aesKey == null)
        {
            Initialize("", "");
        }
        return "z_" + Convert.ToHexString(HMACSHA256.HashData(nameKey, Encoding.UTF8.GetBytes(key))).ToLowerInvariant();
    }

    public static bool HasKey(string key) => PlayerPrefs.HasKey(StoredName(key));

    public static void SetInt(string key, int value)
    {
        string name = StoredName(key);
        using Aes aes = Aes.Create();
        aes.Key = aesKey;
        byte[] plain = Encoding.UTF8.GetBytes(key + "\n" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        byte[] cipher = aes.EncryptCbc(plain, aes.IV);
        byte[] stored = new byte[aes.IV.Length + cipher.Length];
        aes.IV.CopyTo(stored, 0);
        cipher.CopyTo(stored, aes.IV.Length);
        PlayerPrefs.SetString(name, Convert.ToBase64String(stored));
    }

    public static int GetInt(string key) => GetInt(key, 0);

    public static int GetInt(string key, int defaultValue)
    {
        string name = StoredName(key);
        if (!PlayerPrefs.HasKey(name))
        {
            return defaultValue;
        }
        try
        {
            byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(name));
            using Aes aes = Aes.Create();
            aes.Key = aesKey;
            byte[] iv = stored[..16];
            string plain = Encoding.UTF8.GetString(aes.DecryptCbc(stored[16..], iv));
            int cut = plain.LastIndexOf('\n');
            if (cut < 0 || plain.Substring(0, cut) != key)
            {
                return defaultValue;
            }
            return int.Parse(plain.Substring(cut + 1), System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public static void Save() => PlayerPrefs.Save();
}
