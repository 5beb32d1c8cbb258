using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace SolviVan.UI.Utils;

/// <summary>Facts about this device that licences and updates are tied to.</summary>
public static class DeviceInfoHelper
{
    private static string? _hardwareId;

    /// <summary>
    /// A stable id of this installation of the OS: a SHA-256 of the machine GUID (the machine id
    /// off Windows), shown as 32 upper-case hex digits.
    /// </summary>
    public static string GetHardwareId()
    {
        if (_hardwareId is not null) return _hardwareId;
        string? machineId = null;
        if (OperatingSystem.IsWindows())
        {
            using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            machineId = key?.GetValue("MachineGuid") as string;
        }
        else if (File.Exists("/etc/machine-id"))
        {
            machineId = File.ReadAllText("/etc/machine-id").Trim();
        }
        machineId ??= Environment.MachineName;
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(machineId));
        return _hardwareId = Convert.ToHexString(hash, 0, 16);
    }

    public static string GetDeviceName() => Environment.MachineName;

    public static string GetOsVersion() => RuntimeInformation.OSDescription;

    /// <summary>The platform name the update API uses, e.g. "windows-x64".</summary>
    public static string GetPlatform() => "windows-" + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant();

    public static bool IsAdministrator()
    {
        if (!OperatingSystem.IsWindows()) return Environment.IsPrivilegedProcess;
        using var identity = WindowsIdentity.GetCurrent();
        return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
    }
}
