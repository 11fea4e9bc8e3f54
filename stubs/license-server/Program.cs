// Stands in for the LorraTix subscription server, which cannot be had here. It refuses every
// request with 403 {"error":"not_active"}: no trial, no activation, no sign-in, no checkout, so
// the launcher pointed at it never allows a transfer. It listens on 127.0.0.1 only, at the port
// given as the first argument (8790 by default); the launcher finds it through
// LORRATIX_LICENSE_SERVER=http://127.0.0.1:8790.

int port = args.Length > 0 ? int.Parse(args[0]) : 8790;
var app = WebApplication.Create();
app.Urls.Add($"http://127.0.0.1:{port}");
app.Run(context =>
{
    context.Response.StatusCode = StatusCodes.Status403Forbidden;
    return context.Response.WriteAsJsonAsync(new { error = "not_active" });
});
app.Run();
