/*
 * Plays a sound when work completes or fails, unless turned off through the Silent property or the
 * LORRATIX_SILENT environment variable set to "1"; any exception from playback is swallowed.
 */
using System;
using System.IO;
using System.Media;

namespace LorraTix.Launcher;

public static class NotificationSounds
{
    public static bool Silent { get; set; } = Environment.GetEnvironmentVariable("LORRATIX_SILENT") == "1";
    private static SoundPlayer? _chime;

    public static void Completed()
    {
        if (Silent) return;
        try
        {
            // The chime player is built on first use and reused by later calls.
            _chime ??= new SoundPlayer(new MemoryStream(ToneWave.Chime()));
            _chime.Play();
        }
        catch (Exception)
        {
        }
    }

    public static void Failed()
    {
        if (Silent) return;
        try
        {
            SystemSounds.Hand.Play();
        }
        catch (Exception)
        {
        }
    }
}
