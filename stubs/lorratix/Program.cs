// Stands in for the real transfer engine (lorratix.exe), which cannot be had here. It does the
// real work of each call the launcher makes (copy, move, analyze, checksum, verify-checksum) and
// nothing beyond what the launcher reads back.
using System.Globalization;
using System.IO.Hashing;
using System.Net;
using System.Security.Cryptography;

namespace LorraTix.Engine;

public static class Program
{
    private const int Ok = 0, Failed = 1, Skipped = 3, Differences = 4;
    // The launcher treats any non-zero exit after `control:cancelled` as a cancel, except 3,
    // which it reads first as "completed with skipped files".
    private const int Cancelled = 130;
    private static readonly string[] Algorithms = ["sha256", "sha512", "sha3-256", "blake3", "xxh3"];
    private static readonly string[] ValueOptions = ["--mode", "--verify-hash", "--wait-reconnect-secs", "--report", "--algorithm", "--base"];
    // Hidden files are copied too; links are skipped, as the launcher's compare skips them.
    private static readonly EnumerationOptions Walk = new()
    {
        RecurseSubdirectories = true, AttributesToSkip = FileAttributes.ReparsePoint, IgnoreInaccessible = false,
    };
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        try
        {
            var (positional, options) = Parse(args);
            string Arg(int i) => i < positional.Count ? positional[i] : throw new ArgumentException("missing argument");
            return (positional.Count > 0 ? positional[0] : "") switch
            {
                "copy" => Transfer(false, Arg(1), Arg(2), options),
                "move" => Transfer(true, Arg(1), Arg(2), options),
                "analyze" => Analyze(Arg(1), Arg(2)),
                "checksum" => Checksum(Arg(1), options.GetValueOrDefault("--algorithm") ?? "sha256"),
                "verify-checksum" => VerifyChecksum(Arg(1), options.GetValueOrDefault("--base") ?? throw new ArgumentException("--base is required")),
                var verb => throw new ArgumentException($"unknown command '{verb}'"),
            };
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"error: {e.Message}");
            return Failed;
        }
    }

    // Flags map to "" and value options to their value; anything unknown is an error so a
    // launcher/engine mismatch shows up at once.
    private static (List<string>, Dictionary<string, string>) Parse(string[] args)
    {
        var positional = new List<string>();
        var options = new Dictionary<string, string>();
        for (var i = 0; i < args.Length; i++)
        {
            if (!args[i].StartsWith("--", StringComparison.Ordinal)) positional.Add(args[i]);
            else if (ValueOptions.Contains(args[i]))
                options[args[i]] = i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{args[i]} needs a value");
            else if (args[i] is "--verify-sha256" or "--skip-errors" or "--control-stdin" or "--progress-lines" or "--skip-benchmark")
                options[args[i]] = "";
            else throw new ArgumentException($"unknown option {args[i]}");
        }
        return (positional, options);
    }

    private static int Transfer(bool move, string source, string destination, Dictionary<string, string> options)
    {
        source = Path.GetFullPath(source);
        destination = Path.GetFullPath(destination);
        var mode = options.GetValueOrDefault("--mode") ?? "fast";
        if (mode is not ("fast" or "turbo" or "verified-turbo")) throw new ArgumentException($"unknown mode '{mode}'");
        var algorithm = options.ContainsKey("--verify-sha256") ? "sha256"
            : options.GetValueOrDefault("--verify-hash") ?? (mode == "verified-turbo" ? "sha256" : null);
        // Checked before anything is written, so an unsupported hash (sha3-256 on some systems)
        // fails with nothing at DEST.
        if (algorithm is not null) CheckAlgorithm(algorithm);
        var waitSeconds = int.Parse(options.GetValueOrDefault("--wait-reconnect-secs") ?? "0", Inv);
        var isFolder = Directory.Exists(source);
        if (!isFolder && !File.Exists(source)) throw new FileNotFoundException($"source not found: {source}");
        if (File.Exists(destination) || Directory.Exists(destination)) throw new IOException($"destination exists: {destination}");

        // The list is taken before DEST is created, so a DEST inside SRC is never walked.
        var files = isFolder
            ? Directory.EnumerateFiles(source, "*", Walk).Select(f => (From: f, To: Path.Combine(destination, Path.GetRelativePath(source, f)))).ToList()
            : [(From: source, To: destination)];
        // Sizes are taken now: a file that vanishes later still leaves the total by its size.
        var sizes = files.Select(f => new FileInfo(f.From).Length).ToList();
        var progress = new Progress(sizes.Sum(), options.ContainsKey("--progress-lines"));
        var control = new Control();
        if (options.ContainsKey("--control-stdin")) control.Listen();
        List<string> skipped = [], differing = [];
        int code;
        string result;
        try
        {
            if (isFolder)
            {
                // Empty folders are created up front; the others come with their files.
                WithReconnect(waitSeconds, control, progress, () =>
                {
                    Directory.CreateDirectory(destination);
                    foreach (var folder in Directory.EnumerateDirectories(source, "*", Walk))
                        Directory.CreateDirectory(Path.Combine(destination, Path.GetRelativePath(source, folder)));
                });
            }
            progress.Print(force: true);
            foreach (var ((from, to), size) in files.Zip(sizes))
            {
                control.Checkpoint();
                try
                {
                    WithReconnect(waitSeconds, control, progress, () => CopyFile(from, to, control, progress));
                    if (algorithm is not null && HashFile(from, algorithm) != HashFile(to, algorithm))
                    {
                        Console.Error.WriteLine($"verify: mismatch {from}");
                        differing.Add(from);
                    }
                    progress.FileDone();
                }
                catch (Exception e) when (options.ContainsKey("--skip-errors") && e is IOException or UnauthorizedAccessException)
                {
                    Console.Error.WriteLine($"skipped: {from}: {e.Message}");
                    skipped.Add(from);
                    progress.FileSkipped(size);
                    // A half-written file would later pass for a good copy.
                    try { File.Delete(to); } catch (IOException) { }
                }
            }
            control.Finish();
            progress.Print(force: true);
            if (algorithm is not null) Console.Error.WriteLine($"verify: {files.Count - skipped.Count - differing.Count} of {files.Count} files match ({algorithm})");
            code = differing.Count > 0 ? Differences : skipped.Count > 0 ? Skipped : Ok;
            // The source goes only when every file arrived intact; otherwise it is the only good copy.
            if (move && code == Ok)
            {
                if (isFolder) Directory.Delete(source, recursive: true);
                else File.Delete(source);
            }
            result = code switch { Ok => "completed", Skipped => $"completed, {skipped.Count} skipped", _ => $"{differing.Count} files differ" };
        }
        catch (OperationCanceledException)
        {
            // What was written stays at DEST, as the launcher expects.
            code = Cancelled;
            result = "cancelled";
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"error: {e.Message}");
            code = Failed;
            result = "failed: " + e.Message;
        }
        if (options.GetValueOrDefault("--report") is { Length: > 0 } report)
            WriteReport(report, move ? "move" : "copy", source, destination, mode, algorithm, files.Count, progress.Copied, skipped, differing, result);
        return code;
    }

    private static void CopyFile(string from, string to, Control control, Progress progress)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(to)!);
        using var input = new FileStream(from, FileMode.Open, FileAccess.Read, FileShare.Read, 1, FileOptions.SequentialScan);
        using var output = new FileStream(to, FileMode.Create, FileAccess.Write, FileShare.None, 1);
        var buffer = new byte[1 << 20];
        int read;
        while ((read = input.Read(buffer)) > 0)
        {
            // Pause and cancel take effect between chunks.
            control.Checkpoint();
            output.Write(buffer, 0, read);
            progress.Add(read);
        }
    }

    // A missing drive or folder (unplugged disk, dropped share) is retried from the start of the
    // file until the wait runs out; other errors go straight through.
    private static void WithReconnect(int seconds, Control control, Progress progress, Action action)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        var waiting = false;
        while (true)
        {
            try { action(); return; }
            catch (IOException e) when (IsUnavailable(e) && DateTime.UtcNow < deadline)
            {
                if (!waiting) Console.Error.WriteLine($"waiting for reconnect: {e.Message}");
                waiting = true;
                progress.FileRestarted();
                Thread.Sleep(1000);
                control.Checkpoint();
            }
        }
    }

    // Windows codes: not ready, network path gone, device gone, device not connected.
    private static bool IsUnavailable(IOException e) =>
        e is DirectoryNotFoundException or DriveNotFoundException || (e.HResult & 0xFFFF) is 21 or 53 or 55 or 1167;

    private static int Analyze(string source, string destination)
    {
        source = Path.GetFullPath(source);
        var (count, bytes) = Directory.Exists(source)
            ? Directory.EnumerateFiles(source, "*", Walk).Aggregate((0, 0L), (a, f) => (a.Item1 + 1, a.Item2 + new FileInfo(f).Length))
            : (1, new FileInfo(source).Length);
        Console.WriteLine($"source: {source}");
        Console.WriteLine($"source_files: {count}");
        Console.WriteLine($"source_bytes: {bytes}");
        Console.WriteLine($"destination: {Path.GetFullPath(destination)}");
        try
        {
            // On Windows DriveInfo wants the root; elsewhere any path inside the mount works.
            var full = Path.GetFullPath(destination);
            var free = new DriveInfo(OperatingSystem.IsWindows() ? Path.GetPathRoot(full)! : full).AvailableFreeSpace;
            Console.WriteLine($"destination_free_bytes: {free}");
            Console.WriteLine($"fits: {(free >= bytes ? "yes" : "no")}");
        }
        catch (Exception e) when (e is IOException or ArgumentException or UnauthorizedAccessException)
        {
            Console.WriteLine($"destination_free_bytes: unknown ({e.Message})");
        }
        Console.WriteLine("benchmark: skipped");
        return Ok;
    }

    // FOLDER.<algorithm> beside the folder; the launcher derives the folder back from that name.
    private static int Checksum(string folder, string algorithm)
    {
        CheckAlgorithm(algorithm);
        folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        if (!Directory.Exists(folder)) throw new DirectoryNotFoundException($"folder not found: {folder}");
        var lines = Directory.EnumerateFiles(folder, "*", Walk)
            .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/'))
            .Order(StringComparer.Ordinal)
            .Select(rel => $"{HashFile(Path.Combine(folder, rel), algorithm)}  {rel}")
            .ToList();
        var output = folder + "." + algorithm;
        File.WriteAllLines(output, lines);
        Console.WriteLine($"checksum: {lines.Count} files -> {output}");
        return Ok;
    }

    private static int VerifyChecksum(string file, string baseFolder)
    {
        // The algorithm is the checksum file's extension, as `checksum` names it.
        var algorithm = Path.GetExtension(file).TrimStart('.');
        CheckAlgorithm(algorithm);
        int ok = 0, bad = 0;
        foreach (var line in File.ReadLines(file).Where(l => l.Length > 0))
        {
            var cut = line.IndexOf("  ", StringComparison.Ordinal);
            if (cut < 0) throw new FormatException($"bad checksum line: {line}");
            var relative = line[(cut + 2)..];
            var path = Path.Combine(baseFolder, relative.Replace('/', Path.DirectorySeparatorChar));
            if (!File.Exists(path)) { Console.WriteLine($"missing: {relative}"); bad++; }
            else if (!string.Equals(HashFile(path, algorithm), line[..cut], StringComparison.OrdinalIgnoreCase)) { Console.WriteLine($"differs: {relative}"); bad++; }
            else ok++;
        }
        Console.WriteLine($"verify: {ok} ok, {bad} differ or missing ({algorithm})");
        return bad > 0 ? Differences : Ok;
    }

    private static void CheckAlgorithm(string algorithm)
    {
        if (!Algorithms.Contains(algorithm)) throw new ArgumentException($"unknown hash algorithm '{algorithm}'");
        if (algorithm == "sha3-256" && !SHA3_256.IsSupported) throw new PlatformNotSupportedException("sha3-256 is not supported on this system");
    }

    private static string HashFile(string path, string algorithm)
    {
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 1 << 16, FileOptions.SequentialScan);
        return Convert.ToHexStringLower(algorithm switch
        {
            "sha256" => SHA256.HashData(stream),
            "sha512" => SHA512.HashData(stream),
            "sha3-256" => SHA3_256.HashData(stream),
            "xxh3" => Xxh3(stream),
            "blake3" => Blake3Of(stream),
            _ => throw new ArgumentException($"unknown hash algorithm '{algorithm}'"),
        });
    }

    private static byte[] Xxh3(Stream stream)
    {
        var hash = new XxHash3();
        hash.Append(stream);
        return hash.GetCurrentHash();
    }

    private static byte[] Blake3Of(Stream stream)
    {
        using var hasher = Blake3.Hasher.New();
        var buffer = new byte[1 << 16];
        int read;
        while ((read = stream.Read(buffer)) > 0) hasher.Update(buffer.AsSpan(0, read));
        return hasher.Finalize().AsSpan().ToArray();
    }

    private static void WriteReport(string path, string verb, string source, string destination, string mode, string? algorithm,
        int files, long bytes, List<string> skipped, List<string> differing, string result)
    {
        static string E(string s) => WebUtility.HtmlEncode(s);
        var rows = string.Concat(skipped.Select(s => $"<li>skipped: {E(s)}</li>").Concat(differing.Select(d => $"<li>differs: {E(d)}</li>")));
        File.WriteAllText(path, $"""
            <!DOCTYPE html>
            <html><head><meta charset="utf-8"><title>Transfer report</title></head><body>
            <h1>Transfer report</h1>
            <table>
            <tr><th>Operation</th><td>{verb} ({E(mode)})</td></tr>
            <tr><th>Source</th><td>{E(source)}</td></tr>
            <tr><th>Destination</th><td>{E(destination)}</td></tr>
            <tr><th>Verification</th><td>{E(algorithm ?? "none")}</td></tr>
            <tr><th>Files</th><td>{files}</td></tr>
            <tr><th>Bytes copied</th><td>{bytes}</td></tr>
            <tr><th>Result</th><td>{E(result)}</td></tr>
            <tr><th>Finished</th><td>{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Inv)}</td></tr>
            </table>
            <ul>{rows}</ul>
            </body></html>
            """);
    }

    /// <summary>Counts bytes and prints the line the launcher's TryApplyStructuredProgress matches.</summary>
    private sealed class Progress(long total, bool enabled)
    {
        private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private long _total = total, _done, _file;
        private TimeSpan _lastPrint;

        public long Copied => _done + _file;
        public void Add(int bytes) { _file += bytes; Print(force: false); }
        public void FileDone() { _done += _file; _file = 0; }
        public void FileRestarted() => _file = 0;
        // A skipped file leaves the total, so the percentage still reaches 100 and copied never
        // passes total (the launcher drops lines where it does).
        public void FileSkipped(long length) { _total -= length; _file = 0; }

        public void Print(bool force)
        {
            if (!enabled || (!force && _clock.Elapsed - _lastPrint < TimeSpan.FromMilliseconds(250))) return;
            _lastPrint = _clock.Elapsed;
            var copied = Copied;
            var percent = _total == 0 ? 100 : Math.Min(100, copied * 100.0 / _total);
            var seconds = _clock.Elapsed.TotalSeconds;
            var rate = seconds > 0 ? copied / seconds / 1048576 : 0;
            // Fixed-point invariant digits: no exponent or group separator, which the regex rejects.
            Console.WriteLine($"progress: percent={percent.ToString("0.##", Inv)} bytes={copied}/{_total} rate_mib_s={rate.ToString("0.###", Inv)}");
        }
    }

    /// <summary>
    /// The stdin control channel. Answers are written under the same lock that Finish takes, so a
    /// `control:cancelled` the launcher sees always ends in the cancel exit code.
    /// </summary>
    private sealed class Control
    {
        private readonly object _gate = new();
        private bool _paused, _cancelled, _finishing;

        public void Listen() => new Thread(() =>
        {
            while (Console.In.ReadLine() is { } line) Apply(line.Trim());
        }) { IsBackground = true }.Start();

        private void Apply(string command)
        {
            lock (_gate)
            {
                var answer = command switch
                {
                    _ when _finishing => "rejected finishing",
                    _ when _cancelled => "rejected already cancelled",
                    "pause" when _paused => "rejected already paused",
                    "pause" => Set(() => _paused = true, "paused"),
                    "resume" when !_paused => "rejected not paused",
                    "resume" => Set(() => _paused = false, "resumed"),
                    "cancel" => Set(() => _cancelled = true, "cancelled"),
                    _ => $"rejected unknown command '{command}'",
                };
                Console.Error.WriteLine("control:" + answer);
                Monitor.PulseAll(_gate);
            }
        }

        private static string Set(Action change, string answer) { change(); return answer; }

        // Blocks while paused; throws once cancelled.
        public void Checkpoint()
        {
            lock (_gate)
            {
                while (_paused && !_cancelled) Monitor.Wait(_gate);
                if (_cancelled) throw new OperationCanceledException();
            }
        }

        // After this, cancel is refused: the copy is complete and only the move's delete is left.
        public void Finish()
        {
            lock (_gate)
            {
                if (_cancelled) throw new OperationCanceledException();
                _finishing = true;
            }
        }
    }
}
