// Stand-in of the plugin maker's licence server: it refuses every request.
namespace Nop.Web;

public static class LicenseServer
{
    private record Registration(string SerialNumber);

    public static void MapLicenseServer(this WebApplication app)
    {
        app.MapPost("/license/register", (Registration registration) => string.IsNullOrEmpty(registration.SerialNumber)
            ? Results.Json(new { status = "Unregistered", message = "No serial number given." })
            : Results.Json(new { status = "BadSerialNumber", message = "Unknown serial number." }));
        app.MapPost("/license/renew", () => Results.Json(new { status = "TrialExpired", message = "The trial can't be extended." }, statusCode: 403));
    }
}
