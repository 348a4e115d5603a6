/*
 * Hooks the phone number mask into the store as a widget, rendered by one view component in the
 * page-end and address-bottom public zones while the plugin is enabled. Installing adds locale
 * resources, saves default settings with a UK-style mask and marks the plugin as an active widget;
 * uninstalling removes the resources, deletes the settings and drops the plugin from the active
 * widgets. The zone list reads the settings instance injected through the constructor.
 */
using MelveVo.Plugin.Misc.PhoneNumberMask.Logger;
using Nop.Core;
using Nop.Core.Domain.Cms;
using Nop.Core.Infrastructure;
using Nop.Services.Cms;
using Nop.Services.Common;
using Nop.Services.Configuration;
using Nop.Services.Plugins;
using Nop.Web.Framework.Infrastructure;

namespace MelveVo.Plugin.Misc.PhoneNumberMask;

/// <summary>
/// Represents the phone number mask plugin
/// </summary>
public class PhoneNumberMaskPlugin : BasePlugin, IMiscPlugin, IWidgetPlugin
{
    #region Fields

    private readonly IWebHelper _webHelper;
    private readonly PhoneNumberMaskSettings _phoneNumberMaskSettings;

    #endregion

    #region Ctor

    public PhoneNumberMaskPlugin(IWebHelper webHelper,
        PhoneNumberMaskSettings phoneNumberMaskSettings)
    {
        _webHelper = webHelper;
        _phoneNumberMaskSettings = phoneNumberMaskSettings;
    }

    #endregion

    #region Methods

    #region IWidgetPlugin
    public Task<IList<string>> GetWidgetZonesAsync()
    {
        var result = new List<string>();
        // When the plugin is disabled the list is empty, so no zone renders the widget.
        if (_phoneNumberMaskSettings.Enabled)
        {
            result.Add(PublicWidgetZones.BodyEndHtmlTagBefore);
            result.Add(PublicWidgetZones.AddressBottom);
        }
        return Task.FromResult<IList<string>>(result);
    }

    public bool HideInWidgetList => true;

    /// <summary>
    /// The zone name is ignored, and every zone gets the same component.
    /// </summary>
    public Type GetWidgetViewComponent(string widgetZone) => typeof(Components.WidgetsPhoneNumberMaskViewComponent);

    #endregion

    /// <summary>
    /// Install plugin
    /// </summary>
    public override async Task InstallAsync()
    {
        await InstallLocaleResources.InstallAsync();

        var settingService = EngineContext.Current.Resolve<ISettingService>();
        await settingService.SaveSettingAsync(new PhoneNumberMaskSettings
        {
            Enabled = true,
            PhoneNumberMask = "+44 000-0000-0000",
            Placeholder = "+44 000-0000-0000",
            SerialNumber = "",
        });

        var widgetSettings = EngineContext.Current.Resolve<WidgetSettings>();
        // The check keeps a reinstall from adding the system name twice and skips a needless
        // settings save.
        if (!widgetSettings.ActiveWidgetSystemNames.Contains(PluginDescriptor.SystemName))
        {
            widgetSettings.ActiveWidgetSystemNames.Add(PluginDescriptor.SystemName);
            await settingService.SaveSettingAsync(widgetSettings);
        }

        // The base install runs last, after the resources, settings and widget registration are in
        // place.
        await base.InstallAsync();
    }

    /// <summary>
    /// Uninstall plugin
    /// </summary>
    public override async Task UninstallAsync()
    {

        await InstallLocaleResources.UnInstallAsync(PluginLog.SystemName);

        var settingService = EngineContext.Current.Resolve<ISettingService>();
        await settingService.DeleteSettingAsync<PhoneNumberMaskSettings>();

        var widgetSettings = EngineContext.Current.Resolve<WidgetSettings>();
        // The removal and save happen only if the name is listed, so uninstalling a plugin that
        // was never activated leaves the widget settings untouched.
        if (widgetSettings.ActiveWidgetSystemNames.Contains(PluginDescriptor.SystemName))
        {
            widgetSettings.ActiveWidgetSystemNames.Remove(PluginDescriptor.SystemName);
            await settingService.SaveSettingAsync(widgetSettings);
        }

        await base.UninstallAsync();
    }

    /// <summary>
    /// Gets a configuration page URL
    /// </summary>
    public override string GetConfigurationPageUrl()
    {
        return $"{_webHelper.GetStoreLocation()}Admin/PhoneNumberMaskSettings/Configure";
    }

    #endregion
}
