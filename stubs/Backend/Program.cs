// Stand-in back end: serves, from seed data in data/ and from each request, the endpoints of the
// Pulse, Marketing and CallCenter API servers that the pages call (those servers are not part of this
// program), hosts the real work system, stands in for Microsoft Graph, and serves the built app.
using System.Text.Json.Serialization;
using Meldania.Pulse.Api;

var builder = WebApplication.CreateBuilder(args);
if (!builder.Environment.IsDevelopment())
{
    builder.WebHost.UseStaticWebAssets();
}
builder.Logging.AddProvider(new FileLoggerProvider(Path.Combine(PulseAdminApi.LogFolder, "pulse-api.log")));
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
builder.Services.AddSingleton(SeedData.Load(builder.Environment.ContentRootPath));
builder.Services.AddSingleton<MarketingStore>();
builder.Services.AddSingleton<CallCenterStore>();
builder.Services.AddSingleton<ApprovalStore>();
new Meldania.Infrastructure.Ioc.RegistrationScanner(builder.Services, typeof(Program).Assembly).Scan();

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.MapMarketingApi();
app.MapCallCenterApi();
app.MapApprovalsApi();
app.MapWorkApi();
app.MapPulseAdminApi();
app.MapFallbackToFile("index.html");
// Log file names end in an extension, which the plain fallback leaves out.
app.MapFallbackToFile("admin/local-log/{*logFileName}", "index.html");
app.Run();

public partial class Program;
