namespace MelveVo.Plugin.Misc.PhoneNumberMask.Helpers;

/// <summary>
/// Resolves the paths of the plugin's views
/// </summary>
public static class ResolveViewPathHelper
{
    /// <summary>
    /// Gets the path of the plugin's view of that name
    /// </summary>
    public static Task<string> GetViewPathAsync(string viewName) => Task.FromResult($"~/Plugins/{PluginLog.SystemName3}/Views/{viewName}.cshtml");
}
