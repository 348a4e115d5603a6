using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Cms;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Security;
using Xunit;

namespace PhoneNumberMask.Tests;

public class StoreTests : IDisposable
{
    private const string Admin = "/Admin/PhoneNumberMaskSettings/";
    private const string Mask = "IMask(input, { mask: ";
    private const string Resource = "Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.PhoneNumberMask";
    private WebApplicationFactory<Program> _store;
    private HttpClient _client;

    public void Dispose() => _store.Dispose();

    /// <summary>
    /// Binding to port 0 lets the OS pick an unused loopback port; the listener closes on return,
    /// leaving the port free.
    /// </summary>
    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    private async Task StartAsync(bool licenseServerUp = true, Action<IServiceCollection> services = null)
    {
        var port = FreePort();
        _store = new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("PhoneNumberMask:LicenseServerUrl", $"http://127.0.0.1:{(licenseServerUp ? port : FreePort())}/license/")
            .ConfigureTestServices(services ?? (_ => { })));
        // A real port is needed because the plugin calls the licence URL with its own HttpClient,
        // which the in-memory test server cannot answer.
        _store.UseKestrel(options => options.Listen(IPAddress.Loopback, port));
        _client = _store.CreateClient();
        await _client.PostAsync("/Admin/Plugin/Install", null);
    }

    private T Service<T>() => _store.Services.GetRequiredService<T>();

    /// <summary>
    /// The client follows redirects, so Path is that of the last request, for example Configure
    /// after a GET of ExtendTrial.
    /// </summary>
    private async Task<(string Page, string Path)> GetAsync(string url, string form = null)
    {
        var response = await (form is null ? _client.GetAsync(url) : _client.PostAsync(url, new StringContent(form, null, "application/x-www-form-urlencoded")));
        return (WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync()), response.RequestMessage.RequestUri.AbsolutePath);
    }

    private async Task<string> SaveAsync(string form) => (await GetAsync(Admin + "Configure", form)).Page;

    [Fact]
    public async Task Install_AddsResourcesSettingsWidgetAndConfigureLink()
    {
        await StartAsync();

        Assert.Equal("Phone number mask", await Service<ILocalizationService>().GetResourceAsync(Resource));
        Assert.Contains("MelveVo.Plugin.Misc.PhoneNumberMask", (await Service<ISettingService>().LoadSettingAsync<WidgetSettings>()).ActiveWidgetSystemNames);
        var link = (await _client.GetStringAsync("/Admin/Plugin/List")).Split("<a href=\"")[1].Split('"')[0];
        Assert.Contains("name=\"PhoneNumberMask\" value=\"+44 000-0000-0000\"", (await GetAsync(link)).Page);
    }

    [Fact]
    public async Task Uninstall_RemovesResourcesSettingsWidgetAndMask()
    {
        await StartAsync();
        await _client.PostAsync("/Admin/Plugin/Uninstall", null);

        // The resource is gone, so the stub localization service returns the key itself.
        Assert.Equal(Resource, await Service<ILocalizationService>().GetResourceAsync(Resource));
        Assert.Empty((await Service<ISettingService>().LoadSettingAsync<WidgetSettings>()).ActiveWidgetSystemNames);
        Assert.DoesNotContain(Mask, await _client.GetStringAsync("/"));
        Assert.Contains("name=\"PhoneNumberMask\" value=\"\"", await _client.GetStringAsync(Admin + "Configure"));
    }

    [Fact]
    public async Task LicenceMessage_OnConfigurePageAndAmongWarnings()
    {
        await StartAsync();
        // No serial number is saved yet, so the stub licence server answers Unregistered with this
        // text.
        const string message = "The licence of the plugin is not valid (Unregistered). No serial number given.";

        var (page, _) = await GetAsync(Admin + "Configure");
        Assert.Contains("Licence status: Unregistered", page);
        Assert.Matches("Store URL</label>: http://127.0.0.1:\\d+/", page);
        Assert.Contains("error: " + message, page);
        Assert.Contains("MelveVo.Plugin.Misc.PhoneNumberMask: " + message, await _client.GetStringAsync("/Admin/Common/Warnings"));
    }

    [Fact]
    public async Task Save_SavesSettingsAndRegistersSerialNumber_InvalidModelSavesNothing()
    {
        await StartAsync();

        // The serial ABC makes the stub licence server answer BadSerialNumber to the registration
        // done on saving.
        var page = await SaveAsync("Enabled=true&PhoneNumberMask=(000)&Placeholder=&SerialNumber=ABC");
        Assert.Contains("success: The plugin has been saved.", page);
        Assert.Contains("Licence status: BadSerialNumber", page);
        Assert.Contains("input.placeholder = \"\"", await _client.GetStringAsync("/"));

        // An empty Enabled cannot bind to a bool, so the model is invalid: nothing is saved and
        // the mask stays (000).
        Assert.DoesNotContain("saved", await SaveAsync("Enabled=&PhoneNumberMask=(999)"));
        Assert.Contains(Mask + "\"(000)\"", await _client.GetStringAsync("/"));
    }

    [Fact]
    public async Task Storefront_MasksPhoneFields_NotWhenDisabledOrMaskEmpty()
    {
        await StartAsync();

        var page = await _client.GetStringAsync("/");
        Assert.Contains("<script src=\"/Plugins/Misc.PhoneNumberMask/imask.min.js\"></script>", page);
        Assert.Contains("input.placeholder = \"\\u002B44 000-0000-0000\"", page);
        Assert.Contains(Mask + "\"\\u002B44 000-0000-0000\"", page);
        Assert.Equal(HttpStatusCode.OK, (await _client.GetAsync("/Plugins/Misc.PhoneNumberMask/imask.min.js")).StatusCode);

        await SaveAsync("Enabled=false&PhoneNumberMask=000");
        Assert.DoesNotContain(Mask, await _client.GetStringAsync("/"));
        // In a form body '+' decodes to a space, so the saved mask is blank and no mask is
        // rendered.
        await SaveAsync("Enabled=true&PhoneNumberMask=+");
        Assert.DoesNotContain(Mask, await _client.GetStringAsync("/"));
    }

    [Fact]
    public async Task ExtendTrial_ShowsRefusalAndLogsOnlyWithDebugInfo_LogDownloadsAndClears()
    {
        await StartAsync();
        // Without showDebugInfo the extend call logs nothing, so GetLogFile finds no log and
        // redirects to Configure.
        await _client.GetAsync(Admin + "ClearLogFile");
        await _client.GetAsync(Admin + "ExtendTrial");
        Assert.Equal(Admin + "Configure", (await GetAsync(Admin + "GetLogFile")).Path);

        await SaveAsync("Enabled=true&PhoneNumberMask=000&showDebugInfo=true");
        var (page, path) = await GetAsync(Admin + "ExtendTrial");
        Assert.Equal(Admin + "Configure", path);
        // The stub server refuses renew with status 403 and this message, shown as an error
        // notification.
        Assert.Contains("error: The trial can't be extended.", page);
        Assert.Contains("license/renew", await _client.GetStringAsync(Admin + "GetLogFile"));
        Assert.Equal(Admin + "Configure", (await GetAsync(Admin + "ClearLogFile")).Path);
        Assert.Equal(Admin + "Configure", (await GetAsync(Admin + "GetLogFile")).Path);
    }

    [Fact]
    public async Task LicenceServerUnreachable_ShownOnExtendTrial()
    {
        // Nothing listens on that port, so the request fails and the plugin's server-error text is
        // shown.
        await StartAsync(licenseServerUp: false);

        Assert.Contains("error: The licence server could not be reached", (await GetAsync(Admin + "ExtendTrial")).Page);
    }

    private class DeniedPermissionService : IPermissionService
    {
        public Task<bool> AuthorizeAsync(string permission) => Task.FromResult(false);
    }

    [Fact]
    public async Task AccessDenied_WithoutManageSettings()
    {
        // This replaces the stub that grants everything, so every check fails and each action
        // answers 403.
        await StartAsync(services: services => services.AddSingleton<IPermissionService, DeniedPermissionService>());

        foreach (var action in new[] { "Configure", "ExtendTrial", "GetLogFile", "ClearLogFile" })
            Assert.Equal(HttpStatusCode.Forbidden, (await _client.GetAsync(Admin + action)).StatusCode);
    }
}
