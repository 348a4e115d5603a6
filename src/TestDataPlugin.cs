using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Nop.Core;
using Nop.Core.Infrastructure;
using Nop.Services.Configuration;

namespace MelveVo.Plugin.Misc.PhoneNumberMask;

/// <summary>
/// Represents the client of the licence server: it keeps the server's last answer
/// </summary>
public class TestDataPlugin
{
    #region Fields

    private static readonly HttpClient _httpClient = new();
    private readonly string _licenseServerUrl;
    private readonly List<string> _errors = new();
    private LicenseStatus? _licenseStatus;
    private string _trialPeriodEnd = "";
    private string _message = "";
    private string _debug = "";

    #endregion

    #region Ctor

    public TestDataPlugin(IConfiguration configuration)
    {
        _licenseServerUrl = configuration["PhoneNumberMask:LicenseServerUrl"];
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Posts a request to the licence server and keeps its answer; true when the server agreed
    /// </summary>
    private async Task<bool> SendAsync(string action)
    {
        var settings = await EngineContext.Current.Resolve<ISettingService>().LoadSettingAsync<PhoneNumberMaskSettings>();
        var request = new JObject
        {
            ["serialNumber"] = settings.SerialNumber ?? "",
            ["storeUrl"] = await GetStoreUrlAsync(),
            ["systemName"] = PluginLog.SystemName
        }.ToString();
        _errors.Clear();
        _debug = $"POST {_licenseServerUrl}{action}{Environment.NewLine}{request}";
        try
        {
            using var response = await _httpClient.PostAsync(_licenseServerUrl + action, new StringContent(request, null, "application/json"));
            var answer = await response.Content.ReadAsStringAsync();
            _debug += $"{Environment.NewLine}{(int)response.StatusCode}{Environment.NewLine}{answer}";
            var json = JObject.Parse(answer);
            _licenseStatus = Enum.Parse<LicenseStatus>((string)json["status"]);
            _trialPeriodEnd = (string)json["trialPeriodEnd"] ?? "";
            _message = (string)json["message"] ?? "";
            if (!response.IsSuccessStatusCode)
                _errors.Add(_message);
            return response.IsSuccessStatusCode;
        }
        catch (Exception exception)
        {
            _debug += Environment.NewLine + exception.Message;
            _message = await InstallLocaleResources.GetResourceAsync("LicenseServerError");
            _errors.Add(_message);
            return false;
        }
    }

    #endregion

    #region Methods

    public Task<string> GetStoreUrlAsync() => Task.FromResult(EngineContext.Current.Resolve<IWebHelper>().GetStoreLocation());

    /// <summary>
    /// Registers the saved serial number of this store with the licence server
    /// </summary>
    public Task RefreshRegisterAsync() => SendAsync("register");

    /// <summary>
    /// Gets the kept licence status, asking the licence server first when nothing is kept
    /// </summary>
    public async Task<LicenseStatus> GetLicenseStatusAsync()
    {
        if (_licenseStatus is null)
            await RefreshRegisterAsync();
        return _licenseStatus ?? LicenseStatus.Unregistered;
    }

    public string GetTrialPeriodEnd() => _trialPeriodEnd;

    /// <summary>
    /// Gets a text for the admin about the licence; empty when it is registered
    /// </summary>
    public async Task<string> GetMessageAboutLicenceAsync()
    {
        var licenseStatus = await GetLicenseStatusAsync();
        if (licenseStatus is LicenseStatus.Registered or LicenseStatus.Development)
            return "";
        return string.Format(await InstallLocaleResources.GetResourceAsync("LicenseMessage"), licenseStatus, _message);
    }

    /// <summary>
    /// Asks the licence server to extend the trial period; true when it agreed
    /// </summary>
    public Task<bool> RenewTrialPeriodAsync() => SendAsync("renew");

    public bool HasErrors() => _errors.Count > 0;

    public IList<string> GetErrors() => _errors;

    /// <summary>
    /// Gets the request and the answer of the last call, for the debug log
    /// </summary>
    public string GetDebug() => _debug;

    #endregion
}
