/*
 * Checks the WAV bytes that ToneWave builds: a 44-byte RIFF header for 16-bit mono PCM at
 * ToneWave.SampleRate, then the samples, with the loudest sample reaching the tone's peak.
 */
using System.Text;

namespace LorraTix.Launcher.Tests;

public class ToneWaveTests
{
    // 1.15 s and 0.55 s at 44100 Hz.
    [Theory]
    [InlineData("Chime", 50715, 0.42)]
    [InlineData("Error", 24255, 0.40)]
    public void ToneIsSixteenBitMonoWavOfItsLength(string tone, int samples, double peak)
    {
        var wav = tone == "Chime" ? ToneWave.Chime() : ToneWave.Error();
        // Two bytes per 16-bit sample, so the Chime's 50715 samples take 101430 bytes.
        var dataSize = samples * 2;

        Assert.Equal(44 + dataSize, wav.Length);
        Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
        // The RIFF size counts everything after its own first eight bytes.
        Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
        Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(wav, 8, 8));
        Assert.Equal(16, BitConverter.ToInt32(wav, 16));
        Assert.Equal((short)1, BitConverter.ToInt16(wav, 20)); // PCM
        Assert.Equal((short)1, BitConverter.ToInt16(wav, 22)); // mono
        Assert.Equal(ToneWave.SampleRate, BitConverter.ToInt32(wav, 24));
        // The byte rate is the sample rate times the block size of 2 bytes for one mono 16-bit
        // sample.
        Assert.Equal(ToneWave.SampleRate * 2, BitConverter.ToInt32(wav, 28));
        Assert.Equal((short)2, BitConverter.ToInt16(wav, 32));
        Assert.Equal((short)16, BitConverter.ToInt16(wav, 34));
        Assert.Equal("data", Encoding.ASCII.GetString(wav, 36, 4));
        Assert.Equal(dataSize, BitConverter.ToInt32(wav, 40));
        // Normalization makes the loudest sample reach the peak.
        var loudest = Enumerable.Range(0, samples).Max(i => Math.Abs((int)BitConverter.ToInt16(wav, 44 + i * 2)));
        // For the Chime, 0.42 × 32767 is 13762.14, which rounds to 13762.
        Assert.Equal((int)Math.Round(peak * short.MaxValue), loudest);
    }
}
