using Nop.Core.Infrastructure;
using Nop.Services.Localization;

namespace MelveVo.Plugin.Misc.PhoneNumberMask;

/// <summary>
/// Adds, updates and deletes the locale resources of the plugin
/// </summary>
public static class InstallLocaleResources
{
    #region Fields

    private static readonly string _prefix = "Admin." + PluginLog.SystemName + ".";

    private static readonly Dictionary<string, string> _resources = new()
    {
        ["Settings.Enabled"] = "Enabled",
        ["Settings.PhoneNumberMask"] = "Phone number mask",
        ["Settings.Placeholder"] = "Placeholder",
        ["Settings.SerialNumber"] = "Serial number",
        ["Settings.StoreUrl"] = "Store URL",
        ["Settings.showDebugInfo"] = "Show debug info",
        ["LicenseStatus"] = "Licence status",
        ["TrialPeriodEnd"] = "Trial period end",
        ["Save"] = "Save",
        ["ExtendTrial"] = "Extend trial",
        ["GetLogFile"] = "Download the log",
        ["ClearLogFile"] = "Clear the log",
        ["LicenseMessage"] = "The licence of the plugin is not valid ({0}). {1}",
        ["LicenseServerError"] = "The licence server could not be reached or gave an answer that can't be read."
    };

    #endregion

    #region Methods

    /// <summary>
    /// Adds the locale resources of the plugin
    /// </summary>
    public static Task InstallAsync() => UpdateAsync();

    /// <summary>
    /// Adds the locale resources of the plugin, or updates those that a store already has
    /// </summary>
    public static Task UpdateAsync() => EngineContext.Current.Resolve<ILocalizationService>().AddOrUpdateLocaleResourceAsync(_resources.ToDictionary(resource => _prefix + resource.Key, resource => resource.Value));

    /// <summary>
    /// Deletes the locale resources of the plugin of that system name
    /// </summary>
    public static Task UnInstallAsync(string systemName) => EngineContext.Current.Resolve<ILocalizationService>().DeleteLocaleResourcesAsync("Admin." + systemName + ".");

    /// <summary>
    /// Gets the text of a locale resource of the plugin
    /// </summary>
    public static Task<string> GetResourceAsync(string name) => EngineContext.Current.Resolve<ILocalizationService>().GetResourceAsync(_prefix + name);

    #endregion
}
