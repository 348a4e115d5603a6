// Stand-in of nopCommerce's Nop.Services: only what the plugin and the stand-in store call, kept in memory.
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Nop.Core;
using Nop.Core.Caching;

namespace Nop.Services.Cms
{
    public interface IWidgetPlugin
    {
        Task<IList<string>> GetWidgetZonesAsync();
        Type GetWidgetViewComponent(string widgetZone);
    }
}

namespace Nop.Services.Common
{
    public interface IMiscPlugin;
}

namespace Nop.Services.Configuration
{
    public static class NopSettingsDefaults
    {
        public static CacheKey SettingsAllAsDictionaryCacheKey { get; } = new("Nop.setting.all.dictionary.");
    }

    public interface ISettingService
    {
        Task<object> LoadSettingAsync(Type type);
        Task<T> LoadSettingAsync<T>();
        Task SaveSettingAsync<T>(T settings);
        Task DeleteSettingAsync<T>();
    }

    public class SettingService : ISettingService
    {
        private readonly ConcurrentDictionary<Type, string> _settings = new();

        public Task<object> LoadSettingAsync(Type type) =>
            Task.FromResult(_settings.TryGetValue(type, out var json) ? JsonSerializer.Deserialize(json, type) : Activator.CreateInstance(type));

        public async Task<T> LoadSettingAsync<T>() => (T)await LoadSettingAsync(typeof(T));

        /// <summary>
        /// Keeps each settings type as one JSON string in memory, where nopCommerce saves each
        /// property as its own setting in the database.
        /// </summary>
        public Task SaveSettingAsync<T>(T settings) => Task.FromResult(_settings[typeof(T)] = JsonSerializer.Serialize(settings));

        public Task DeleteSettingAsync<T>() => Task.FromResult(_settings.TryRemove(typeof(T), out _));
    }
}

namespace Nop.Services.Events
{
    public interface IConsumer<T>
    {
        Task HandleEventAsync(T eventMessage);
    }
}

namespace Nop.Services.Localization
{
    public interface ILocalizationService
    {
        Task<string> GetResourceAsync(string resourceKey);
        Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources);
        Task DeleteLocaleResourcesAsync(string resourceNamePrefix);
    }

    // A missing resource reads as its key
    public class LocalizationService : ILocalizationService
    {
        private readonly ConcurrentDictionary<string, string> _resources = new()
        {
            ["Admin.Plugins.Saved"] = "The plugin has been saved."
        };

        public Task<string> GetResourceAsync(string resourceKey) => Task.FromResult(_resources.GetValueOrDefault(resourceKey, resourceKey));

        public Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources)
        {
            foreach (var resource in resources)
                _resources[resource.Key] = resource.Value;
            return Task.CompletedTask;
        }

        public Task DeleteLocaleResourcesAsync(string resourceNamePrefix)
        {
            foreach (var key in _resources.Keys.Where(key => key.StartsWith(resourceNamePrefix)))
                _resources.TryRemove(key, out _);
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Messages
{
    public interface INotificationService
    {
        void SuccessNotification(string message, bool encode = true);
        void ErrorNotification(string message, bool encode = true);
    }

    // TempData carries the notifications to the page shown next, across a redirect too
    public class NotificationService(IHttpContextAccessor httpContextAccessor, ITempDataDictionaryFactory tempDataDictionaryFactory) : INotificationService
    {
        public const string TempDataKey = "nop.notifications";

        public void SuccessNotification(string message, bool encode = true) => Add("success", message, encode);

        public void ErrorNotification(string message, bool encode = true) => Add("error", message, encode);

        private void Add(string type, string message, bool encode)
        {
            var tempData = tempDataDictionaryFactory.GetTempData(httpContextAccessor.HttpContext);
            tempData[TempDataKey] = (tempData[TempDataKey] as string[] ?? []).Append($"{type}: {(encode ? WebUtility.HtmlEncode(message) : message)}").ToArray();
        }
    }
}

namespace Nop.Services.Plugins
{
    public class PluginDescriptor
    {
        public string SystemName { get; set; }
        public string FriendlyName { get; set; }
        public string FileName { get; set; }
        public bool Installed { get; set; }
    }

    public abstract class BasePlugin
    {
        public PluginDescriptor PluginDescriptor { get; set; }
        /// <summary>
        /// Marks the descriptor installed itself; nopCommerce's BasePlugin install methods do
        /// nothing and its plugin service records whether a plugin is installed.
        /// </summary>
        public virtual Task InstallAsync() => Task.FromResult(PluginDescriptor.Installed = true);

        public virtual Task UninstallAsync() => Task.FromResult(PluginDescriptor.Installed = false);

        public virtual string GetConfigurationPageUrl() => null;
    }
}

namespace Nop.Services.Security
{
    public static class StandardPermissionProvider
    {
        public const string ManageSettings = "ManageSettings";
    }

    public interface IPermissionService
    {
        Task<bool> AuthorizeAsync(string permission);
    }

    // The one admin is granted everything
    public class PermissionService : IPermissionService
    {
        public Task<bool> AuthorizeAsync(string permission) => Task.FromResult(true);
    }
}

namespace Nop.Services.Stores
{
    public class WebHelper(IHttpContextAccessor httpContextAccessor) : IWebHelper
    {
        public string GetStoreLocation()
        {
            var request = httpContextAccessor.HttpContext.Request;
            return $"{request.Scheme}://{request.Host}{request.PathBase}/";
        }
    }
}
