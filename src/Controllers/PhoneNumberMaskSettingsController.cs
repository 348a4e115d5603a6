/*
 * Serves the admin settings page for the phone number mask plugin, plus its log and trial actions,
 * and every action first checks the ManageSettings permission and returns the access-denied view
 * if that check fails. The GET Configure loads the stored settings and license data from
 * TestDataPlugin into a ConfigureModel. The POST copies the form into the settings, saves them,
 * clears the settings cache and renders the page again through the GET action. The log actions go
 * through ZENDATRALogger, and ExtendTrial reports TestDataPlugin's outcome as notifications before
 * redirecting to Configure.
 */
using MelveVo.Plugin.Misc.PhoneNumberMask.Logger;
using MelveVo.Plugin.Misc.PhoneNumberMask.Models;

using Microsoft.AspNetCore.Mvc;

using Nop.Core.Caching;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Messages;
using Nop.Services.Security;
using Nop.Web.Areas.Admin.Controllers;
using Nop.Web.Framework.Controllers;
using Nop.Web.Framework.Extensions;

using ConfigureModel = MelveVo.Plugin.Misc.PhoneNumberMask.Models.ConfigureModel;

namespace MelveVo.Plugin.Misc.PhoneNumberMask.Controllers;

public class PhoneNumberMaskSettingsController : BaseAdminController
{
    private readonly ISettingService _settingService;
    private readonly IStaticCacheManager _staticCacheManager;

    private readonly IPermissionService _permissionService;
    private readonly ILocalizationService _localizationService;

    private readonly INotificationService _notificationService;

    private readonly TestDataPlugin _testDataPlugin;

    /// <summary>
    /// Copied from the injected settings once per controller instance, so a showDebugInfo value
    /// saved by the POST Configure does not change this field during that same request.
    /// </summary>
    private bool _showDebugInfo;

    private readonly ZENDATRALogger _zendatraLogger;

    public PhoneNumberMaskSettingsController(ISettingService settingService, IStaticCacheManager staticCacheManager, 
        IPermissionService permissionService, ILocalizationService localizationService, INotificationService notificationService, 
        TestDataPlugin testDataPlugin, ZENDATRALogger zendatraLogger,
        PhoneNumberMaskSettings phoneNumberMaskSettings)
    {
        _settingService = settingService;
        _staticCacheManager = staticCacheManager;
        _permissionService = permissionService;
        _localizationService = localizationService;
        _notificationService = notificationService;
        _testDataPlugin = testDataPlugin;
        _showDebugInfo = phoneNumberMaskSettings.showDebugInfo;
        _zendatraLogger = zendatraLogger;
    }

    /// <summary>
    /// Builds a path under the plugin's Views folder; for "ConfigureModel" it gives
    /// ~/Plugins/Misc.PhoneNumberMask/Views/PhoneNumberMaskSettings/ConfigureModel.cshtml.
    /// </summary>
    private string _viewTemplatePath(string viewName)
    {
        return "~/Plugins/Misc.PhoneNumberMask/Views/PhoneNumberMaskSettings/" + viewName + ".cshtml";
    }

    /// <summary>
    /// Passes encode to the notification service unchanged, defaulting to true;
    /// _successNotification below does the same with a success message.
    /// </summary>
    private void _errorNotification(string message, bool encode = true)
    {
        _notificationService.ErrorNotification(message, encode);
    }

    private void _successNotification(string message, bool encode = true)
    {
        _notificationService.SuccessNotification(message, encode);
    }

    /// <summary>
    /// A null or empty message adds no notification; any other text is shown as an error.
    /// </summary>
    private async Task _notifyLicenceMessageAsync()
    {
        string message = await _testDataPlugin.GetMessageAboutLicenceAsync();
        if (!string.IsNullOrEmpty(message))
        {
            _errorNotification(message);
        }
    }

    /// <summary>
    /// Writes to the plugin log only when debug output was enabled when this controller was built;
    /// otherwise the message is dropped.
    /// </summary>
    private async Task LogDebugLogMessagesAsync(string message)
    {
        if (_showDebugInfo)
        {
            await _zendatraLogger.LogMessageAsync(message);
        }
    }

    [HttpGet]
    public async Task<IActionResult> Configure()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
            return AccessDeniedView();

        // Runs on every load of the page, before the settings and model are built.
        await InstallLocaleResources.UpdateAsync();

        PhoneNumberMaskSettings phoneNumberMaskSettings = await _settingService.LoadSettingAsync<PhoneNumberMaskSettings>();

        // SerialNumber and showDebugInfo go out to the form and come back in the POST, while
        // LicenseStatus, StoreUrl and TrialPeriodEnd come from TestDataPlugin for display and are
        // never written back to the settings.
        var model = new ConfigureModel()
        {
            Enabled = phoneNumberMaskSettings.Enabled,
            PhoneNumberMask = phoneNumberMaskSettings.PhoneNumberMask,
            Placeholder = phoneNumberMaskSettings.Placeholder,
            SerialNumber = phoneNumberMaskSettings.SerialNumber,
            showDebugInfo = phoneNumberMaskSettings.showDebugInfo,
            LicenseStatus = await _testDataPlugin.GetLicenseStatusAsync(),
            StoreUrl = await _testDataPlugin.GetStoreUrlAsync(),
            TrialPeriodEnd = _testDataPlugin.GetTrialPeriodEnd()
        };

        // The message is queued before the view is returned, so it appears on this same page.
        await _notifyLicenceMessageAsync();
        return View(_viewTemplatePath(nameof(ConfigureModel)), model);
    }

    [HttpPost]
    public async Task<IActionResult> Configure(ConfigureModel model)
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
            return AccessDeniedView();

        // Invalid input reuses the GET action, which rebuilds the model from the stored settings,
        // so the page shows the stored values rather than the posted ones.
        if (!ModelState.IsValid) return await Configure();

        PhoneNumberMaskSettings phoneNumberMaskSettings = await _settingService.LoadSettingAsync<PhoneNumberMaskSettings>();
        phoneNumberMaskSettings.Enabled = model.Enabled;
        phoneNumberMaskSettings.PhoneNumberMask = model.PhoneNumberMask;
        phoneNumberMaskSettings.Placeholder = model.Placeholder;
        phoneNumberMaskSettings.showDebugInfo = model.showDebugInfo;
        phoneNumberMaskSettings.SerialNumber = model.SerialNumber;
        await _settingService.SaveSettingAsync(phoneNumberMaskSettings);

        // Removing the cached settings dictionary makes later setting lookups read the values just
        // saved instead of stale cached ones.
        await _staticCacheManager.RemoveAsync(NopSettingsDefaults.SettingsAllAsDictionaryCacheKey);

        // Called only after the save and the cache removal, so it runs once the new values,
        // SerialNumber included, are stored.
        await _testDataPlugin.RefreshRegisterAsync();

        _successNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));
        // Rendering through the GET action reloads the saved settings and shows the queued success
        // notification.
        return await Configure();
    }

    public async Task<IActionResult> ClearLogFile()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
            return AccessDeniedView();

        _zendatraLogger.ClearLogFile();
        // The area route value keeps the redirect inside the Admin area where Configure lives.
        return RedirectToAction("Configure", null, new { area = "Admin" });
    }

    public async Task<IActionResult> GetLogFile()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
            return AccessDeniedView();
        var fileContents = await _zendatraLogger.ReadAllBytesAsync();
        // When the log bytes are null, the action redirects to Configure instead of sending a
        // file; otherwise the download name is the last segment of the log file path.
        if (fileContents is not null)
        {
            return File(fileContents, "text/plain", System.IO.Path.GetFileName(_zendatraLogger.GetLogFilePath()));
        }
        return RedirectToAction("Configure", null, new { area = "Admin" });
    }

    public async Task<IActionResult> ExtendTrial()
    {
        if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
            return AccessDeniedView();

        // On failure the debug text is logged only if debug output is on, and each error from
        // TestDataPlugin becomes its own notification; on success the standard saved message is
        // shown.
        if (!await _testDataPlugin.RenewTrialPeriodAsync())
        {
            await LogDebugLogMessagesAsync(_testDataPlugin.GetDebug());
            if (_testDataPlugin.HasErrors())
            {
                foreach (string error in _testDataPlugin.GetErrors())
                {
                    _errorNotification(error);
                }
            }
        }
        else
        {
            _successNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));
        }
        return RedirectToAction("Configure", null, new { area = "Admin" });
    }
}
