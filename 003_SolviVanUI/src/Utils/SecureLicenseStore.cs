using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace SolviVan.UI.Utils;

/// <summary>
/// Keeps the activated licence (key, signed lease token, signature, hardware id) on disk, encrypted
/// with AES-GCM under a key derived from this device's hardware id, so a copied file does not open
/// on another device.
/// </summary>
public static class SecureLicenseStore
{
    public sealed record StoredLicense(string KeyCode, string TokenJson, string SignatureBase64, string HardwareId);

    private static string StorePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolviVan", "license.bin");

    private static byte[] DeviceKey() => SHA256.HashData(Encoding.UTF8.GetBytes("SolviVan.License|" + DeviceInfoHelper.GetHardwareId()));

    public static void SaveLicense(string keyCode, string tokenJson, string signatureBase64, string hardwareId)
    {
        var plain = JsonSerializer.SerializeToUtf8Bytes(new StoredLicense(keyCode, tokenJson, signatureBase64, hardwareId));
        var nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
        var tag = new byte[AesGcm.TagByteSizes.MaxSize];
        var cipher = new byte[plain.Length];
        using (var aes = new AesGcm(DeviceKey(), tag.Length))
            aes.Encrypt(nonce, plain, cipher, tag);

        Directory.CreateDirectory(Path.GetDirectoryName(StorePath)!);
        File.WriteAllBytes(StorePath, [.. nonce, .. tag, .. cipher]);
    }

    /// <summary>Null when nothing is stored or the file doesn't open on this device.</summary>
    public static StoredLicense? LoadLicense()
    {
        try
        {
            if (!File.Exists(StorePath)) return null;
            var data = File.ReadAllBytes(StorePath);
            int nonceSize = AesGcm.NonceByteSizes.MaxSize, tagSize = AesGcm.TagByteSizes.MaxSize;
            var plain = new byte[data.Length - nonceSize - tagSize];
            using (var aes = new AesGcm(DeviceKey(), tagSize))
                aes.Decrypt(data.AsSpan(0, nonceSize), data.AsSpan(nonceSize + tagSize), data.AsSpan(nonceSize, tagSize), plain);
            return JsonSerializer.Deserialize<StoredLicense>(plain);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static void ClearLicense()
    {
        if (File.Exists(StorePath)) File.Delete(StorePath);
    }
}
