using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace LorraTix.Launcher;

/// <summary>
/// Talks JSON to the subscription server that LORRATIX_LICENSE_SERVER names. Every call is a POST
/// to {server}/api/... with the machine id and sign-in token; the answer is either the licence
/// (status, until, plan, masked_key, cancel_at_period_end, email, name, picture, token) or
/// {"error": "code"}, which becomes a LicenseException with that code.
/// </summary>
public sealed class LicenseClient
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
    };

    // Letters and digits that cannot be misread for one another (no 0/O, 1/I).
    private const string CheckAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    private readonly HttpClient _http = new() { Timeout = TimeSpan.FromSeconds(20) };
    private readonly string _stateFile;
    private readonly string _machine;
    private string? _token;
    // Set by the first server answer of this run; an offline refresh then says NeedsInternet
    // rather than NeverConnected.
    private bool _answered;

    public LicenseClient(string directory)
    {
        string? server = Environment.GetEnvironmentVariable("LORRATIX_LICENSE_SERVER")?.Trim().TrimEnd('/');
        ServerUrl = string.IsNullOrEmpty(server) ? null : server;
        _stateFile = Path.Combine(directory, "license.json");
        Stored? stored = Load();
        _token = stored?.Token;
        _machine = stored?.Machine ?? Guid.NewGuid().ToString("N");
        if (stored?.Machine is null)
        {
            Save();
        }

        // Only a server answer in this run moves the state away from one that allows no transfer;
        // the file above holds who this machine is, never what it may do.
        Current = IsConfigured
            ? new LicenseInfo(LicenseState.Unlicensed, NeverConnected: true)
            : new LicenseInfo(LicenseState.NotConfigured);
    }

    public string? ServerUrl { get; }

    public bool IsConfigured => ServerUrl is not null;

    public LicenseInfo Current { get; private set; }

    public (string? Email, string? Name, string? Picture) Account { get; private set; }

    public event Action<LicenseInfo>? Changed;

    /// <summary>
    /// Asks the server for this machine's licence. Never throws: with no answer the state stays
    /// NeverConnected, or becomes NeedsInternet when this run had an answer before; a refusal
    /// leaves it unlicensed. Neither allows a transfer.
    /// </summary>
    public async Task RefreshAsync()
    {
        if (!IsConfigured)
        {
            return;
        }

        try
        {
            Apply(await PostAsync("/api/status", new { machine = _machine, token = _token }));
        }
        catch (LicenseException error) when (error.Code == "network")
        {
            Set(_answered
                ? new LicenseInfo(LicenseState.Unlicensed, Current.Until, Current.Plan, Current.MaskedKey,
                    NeedsInternet: true, Email: Current.Email)
                : new LicenseInfo(LicenseState.Unlicensed, NeverConnected: true, Email: Current.Email));
        }
        catch (LicenseException)
        {
            _answered = true;
            Set(new LicenseInfo(LicenseState.Unlicensed, Plan: Current.Plan, Email: Current.Email));
        }
    }

    public async Task ActivateAsync(string key)
    {
        Apply(await PostAsync("/api/activate", new { machine = _machine, token = _token, key }));
    }

    public async Task DeactivateAsync()
    {
        Apply(await PostAsync("/api/deactivate", new { machine = _machine, token = _token }));
    }

    public async Task<string> PortalUrlAsync(string language)
    {
        Answer answer = await PostAsync("/api/portal", new { machine = _machine, token = _token, language });
        return answer.Url ?? throw new LicenseException("bad_answer");
    }

    public async Task<string> CheckoutUrlAsync(string plan, string language)
    {
        Answer answer = await PostAsync("/api/checkout", new { machine = _machine, token = _token, plan, language });
        return answer.Url ?? throw new LicenseException("bad_answer");
    }

    /// <summary>
    /// Refreshes every interval until the licence is Active or the timeout has passed, and returns
    /// the state then (the checkout page activates it on the server side).
    /// </summary>
    public async Task<LicenseInfo> WaitForActiveAsync(TimeSpan timeout, TimeSpan interval)
    {
        DateTimeOffset end = DateTimeOffset.UtcNow + timeout;
        while (true)
        {
            await RefreshAsync();
            if (Current.State == LicenseState.Active || DateTimeOffset.UtcNow + interval > end)
            {
                return Current;
            }

            await Task.Delay(interval);
        }
    }

    /// <summary>
    /// The browser page where the user signs in with Google for this login code.
    /// </summary>
    public string SignInUrl(string code, string language) =>
        $"{ServerUrl}/{Uri.EscapeDataString(language)}/signin?code={Uri.EscapeDataString(code)}";

    /// <summary>
    /// Polls /api/signin until its answer carries an email (the browser sign-in finished), the
    /// timeout passes or the token is cancelled; returns Current in every case and throws only
    /// for a server error or no answer.
    /// </summary>
    public async Task<LicenseInfo> WaitForSignInAsync(string code, TimeSpan timeout, TimeSpan interval, CancellationToken token)
    {
        using var limit = CancellationTokenSource.CreateLinkedTokenSource(token);
        limit.CancelAfter(timeout);
        try
        {
            while (true)
            {
                Answer answer = await PostAsync("/api/signin", new { machine = _machine, code }, limit.Token);
                Apply(answer);
                if (answer.Email is not null)
                {
                    return Current;
                }

                await Task.Delay(interval, limit.Token);
            }
        }
        catch (OperationCanceledException)
        {
            return Current;
        }
    }

    public async Task SignOutAsync()
    {
        Answer answer = await PostAsync("/api/signout", new { machine = _machine, token = _token });
        _token = null;
        Save();
        Apply(answer);
    }

    public static string NewLoginCode() => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));

    /// <summary>
    /// Six characters both this app and the sign-in page show: the first six bytes of SHA-256 of
    /// the login code's UTF-8, each taken modulo 32 into CheckAlphabet. The caller splits it after 3.
    /// </summary>
    public static string CheckCode(string code)
    {
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(code));
        return string.Concat(hash.Take(6).Select(b => CheckAlphabet[b % CheckAlphabet.Length]));
    }

    private void Apply(Answer answer)
    {
        _answered = true;
        if (answer.Token is not null)
        {
            _token = answer.Token;
            Save();
        }

        Account = (answer.Email, answer.Name, answer.Picture);
        Set(new LicenseInfo(StateOf(answer.Status), answer.Until, answer.Plan, answer.MaskedKey,
            answer.CancelAtPeriodEnd, Email: answer.Email));
    }

    private void Set(LicenseInfo info)
    {
        if (info == Current)
        {
            return;
        }

        Current = info;
        Changed?.Invoke(info);
    }

    // An unknown status allows nothing.
    private static LicenseState StateOf(string? status) => status switch
    {
        "active" => LicenseState.Active,
        "trial" => LicenseState.Trial,
        "past_due" => LicenseState.PastDue,
        "expired" => LicenseState.Expired,
        "unavailable" => LicenseState.Unavailable,
        _ => LicenseState.Unlicensed,
    };

    private async Task<Answer> PostAsync(string path, object body, CancellationToken token = default)
    {
        if (ServerUrl is null)
        {
            throw new LicenseException("not_configured");
        }

        HttpResponseMessage response;
        string text;
        try
        {
            response = await _http.PostAsJsonAsync(ServerUrl + path, body, Json, token);
            text = await response.Content.ReadAsStringAsync(token);
        }
        catch (Exception error) when (error is HttpRequestException ||
                                      (error is TaskCanceledException && !token.IsCancellationRequested))
        {
            // Refused, unreachable or timed out by HttpClient: no answer at all.
            throw new LicenseException("network");
        }

        Answer? answer = null;
        try
        {
            answer = JsonSerializer.Deserialize<Answer>(text, Json);
        }
        catch (JsonException)
        {
        }

        if (answer?.Error is string code)
        {
            throw new LicenseException(code);
        }

        // A failure without an error code, or a body that is not the answer, is named by its HTTP status.
        if (!response.IsSuccessStatusCode || answer is null)
        {
            throw new LicenseException(((int)response.StatusCode).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        return answer;
    }

    private Stored? Load()
    {
        try
        {
            return JsonSerializer.Deserialize<Stored>(File.ReadAllText(_stateFile), Json);
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException or JsonException)
        {
            return null;
        }
    }

    private void Save()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_stateFile)!);
            File.WriteAllText(_stateFile, JsonSerializer.Serialize(new Stored(_machine, _token), Json));
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException)
        {
            // Not kept: the next run gets a new machine id and signs in again.
        }
    }

    private sealed record Stored(string? Machine, string? Token);

    private sealed record Answer(
        string? Error, string? Status, DateTimeOffset? Until, string? Plan, string? MaskedKey,
        bool CancelAtPeriodEnd, string? Email, string? Name, string? Picture, string? Token, string? Url);
}
