using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Windows;
using Microsoft.Win32;

namespace LorraTix.Launcher;

public partial class App : Application
{
    // One launcher per user and session: later starts (Explorer's paste verb) hand their arguments over this pipe.
    private static readonly string PipeName = $"LorraTix.Launcher.{Environment.UserName}.{Process.GetCurrentProcess().SessionId}";
    // Held for the whole run; the pipe alone leaves a gap between two connections.
    private Mutex? _single;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        _single = new Mutex(true, PipeName, out var first);
        if (!first)
        {
            // The first start may still be opening its window; Connect waits for the pipe to appear.
            using var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out, PipeOptions.CurrentUserOnly);
            pipe.Connect(10000);
            using (var writer = new StreamWriter(pipe)) writer.Write(string.Join('\n', e.Args));
            Shutdown();
            return;
        }
        RegisterPasteVerb();
        var window = new MainWindow();
        MainWindow = window;
        window.Show();
        Serve(window);
        if (e.Args.Length > 0) window.Arrive(e.Args);
    }

    // One connection at a time; each carries one start's arguments, a line each (a path holds no line break).
    private static async void Serve(MainWindow window)
    {
        while (true)
        {
            using var pipe = new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
            await pipe.WaitForConnectionAsync();
            using var reader = new StreamReader(pipe);
            window.Arrive((await reader.ReadToEndAsync()).Split('\n', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    // Written at every start for the current user only, so the verb follows the exe when it moves.
    private static void RegisterPasteVerb()
    {
        foreach (var (key, folder) in new[] { (@"Directory\shell\LorraTixPaste", "%1"), (@"Directory\Background\shell\LorraTixPaste", "%V") })
        {
            using var verb = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + key);
            verb.SetValue("", "Paste with LorraTix");
            verb.SetValue("Icon", Environment.ProcessPath!);
            using var command = verb.CreateSubKey("command");
            command.SetValue("", $"\"{Environment.ProcessPath}\" --paste \"{folder}\"");
        }
    }
}
