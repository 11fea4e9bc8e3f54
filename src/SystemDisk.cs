using System.IO;

namespace LorraTix.Launcher.DiskUtility;

/// <summary>The drive that holds the operating system, as the main window's system card shows it.</summary>
public static class SystemDisk
{
    /// <summary>
    /// For example "C:\ NTFS, 120 GiB free of 476 GiB"; a drive that cannot be read gives its
    /// name alone.
    /// </summary>
    public static string Describe()
    {
        var root = Path.GetPathRoot(Environment.SystemDirectory) is { Length: > 0 } r ? r : Path.GetPathRoot(AppContext.BaseDirectory)!;
        try
        {
            var drive = new DriveInfo(root);
            return $"{drive.Name} {drive.DriveFormat}, {drive.AvailableFreeSpace / 1_073_741_824d:0} GiB free of {drive.TotalSize / 1_073_741_824d:0} GiB";
        }
        catch (Exception) { return root; }
    }
}
