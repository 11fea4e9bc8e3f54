/*
 * Tests LicenseClient against a local HTTP server that a test starts and controls. Serve takes a
 * free port from FreePort, starts an HttpListener there and points the environment setting at it.
 * A background loop then answers every request with one fixed status and JSON body. Each test
 * builds a client over its own temporary directory after setting the variable. Dispose closes the
 * listener, which ends that loop, puts the variable back and deletes the directory.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace LorraTix.Launcher.Tests;

// One class, so its tests run one after another: each sets LORRATIX_LICENSE_SERVER, which the
// client reads in its constructor, and puts the old value back in Dispose.
public sealed class LicenseClientTests : IDisposable
{
    private const string Setting = "LORRATIX_LICENSE_SERVER";
    /// <summary>
    /// This is read when xUnit builds the class for a test, before that test changes the variable,
    /// so Dispose can put back exactly what was there.
    /// </summary>
    private readonly string? _saved = Environment.GetEnvironmentVariable(Setting);
    /// <summary>
    /// A fresh directory for each test, so no test sees files another test left in the directory
    /// given to the client.
    /// </summary>
    private readonly string _directory = Directory.CreateTempSubdirectory("lorratix-license-").FullName;
    private HttpListener? _server;

    public void Dispose()
    {
        // Closing the listener makes the pending GetContextAsync fail, and the answering loop then
        // returns.
        _server?.Close();
        Environment.SetEnvironmentVariable(Setting, _saved);
        Directory.Delete(_directory, true);
    }

    [Fact]
    public async Task ServerAnswerBecomesCurrentAndRaisesChanged()
    {
        // A 200 answer with every field filled, so that the state, the date, the plan and the
        // account are all checked from one response.
        Serve(200, """
            {"status":"active","until":"2031-05-01T00:00:00Z","plan":"yearly",
             "email":"ada@example.com","name":"Ada","picture":"https://example.com/ada.png"}
            """);
        var client = new LicenseClient(_directory);
        LicenseInfo? raised = null;
        client.Changed += info => raised = info;

        await client.RefreshAsync();

        Assert.Equal(LicenseState.Active, client.Current.State);
        Assert.Equal(new DateTimeOffset(2031, 5, 1, 0, 0, 0, TimeSpan.Zero), client.Current.Until);
        Assert.Equal("yearly", client.Current.Plan);
        Assert.Equal(("ada@example.com", "Ada", "https://example.com/ada.png"), client.Account);
        // Assert.Same checks that Changed passed the very object now held in Current, not just an
        // equal one.
        Assert.Same(client.Current, raised);
        Assert.True(client.Current.AllowsTransfers);
    }

    [Fact]
    public async Task ServerErrorCodeBecomesLicenseException()
    {
        // A 403 whose JSON names an error must arrive as a LicenseException whose Code is that
        // name.
        Serve(403, """{"error":"too_many_machines"}""");
        var client = new LicenseClient(_directory);

        var error = await Assert.ThrowsAsync<LicenseException>(() => client.ActivateAsync("ABCD-EFGH"));

        Assert.Equal("too_many_machines", error.Code);
    }

    [Fact]
    public async Task NoAnswerLeavesNeverConnectedWithoutTransfers()
    {
        // A free port nobody listens on.
        Environment.SetEnvironmentVariable(Setting, $"http://127.0.0.1:{FreePort()}");
        var client = new LicenseClient(_directory);

        await client.RefreshAsync();

        Assert.True(client.Current.NeverConnected);
        Assert.False(client.Current.AllowsTransfers);
        // When nothing answers, ActivateAsync reports the code "network" rather than a server
        // error code.
        Assert.Equal("network", (await Assert.ThrowsAsync<LicenseException>(() => client.ActivateAsync("KEY"))).Code);
    }

    [Fact]
    public async Task UnsetSettingGivesNotConfigured()
    {
        // Passing null removes the variable, so the client is built with no server address at all.
        Environment.SetEnvironmentVariable(Setting, null);
        var client = new LicenseClient(_directory);

        await client.RefreshAsync();

        Assert.False(client.IsConfigured);
        Assert.Equal(LicenseState.NotConfigured, client.Current.State);
        Assert.False(client.Current.AllowsTransfers);
    }

    [Fact]
    public void CheckCodeIsStableForOneCodeAndDiffersBetweenCodes()
    {
        string first = LicenseClient.NewLoginCode(), second = LicenseClient.NewLoginCode();

        // A check code is six characters long, the same each time for one login code, and
        // different for two new login codes.
        Assert.Equal(6, LicenseClient.CheckCode(first).Length);
        Assert.Equal(LicenseClient.CheckCode(first), LicenseClient.CheckCode(first));
        Assert.NotEqual(LicenseClient.CheckCode(first), LicenseClient.CheckCode(second));
    }

    // Answers every request with the given status and JSON body, and points the setting at it.
    private void Serve(int status, string json)
    {
        // The port is chosen and the listener started before the variable is set, so the address
        // the client reads is already being served.
        int port = FreePort();
        _server = new HttpListener();
        _server.Prefixes.Add($"http://127.0.0.1:{port}/");
        _server.Start();
        Environment.SetEnvironmentVariable(Setting, $"http://127.0.0.1:{port}");
        // A local copy, so the loop keeps using this listener even if _server is later replaced by
        // another.
        HttpListener server = _server;
        _ = Task.Run(async () =>
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await server.GetContextAsync();
                }
                catch (Exception error) when (error is HttpListenerException or ObjectDisposedException)
                {
                    // Closing the listener ends the loop quietly through one of these two
                    // exceptions.
                    return;
                }

                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(body);
                // Closing the response sends the status and body and frees the connection for the
                // next request.
                context.Response.Close();
            }
        });
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose an unused loopback port. The probe is stopped at once, so
        // the port is free again when the caller uses it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
