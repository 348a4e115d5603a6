// Stand-in of nopCommerce's Nop.Core: only what the plugin and the stand-in store call.
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Nop.Core
{
    public interface IWebHelper
    {
        string GetStoreLocation();
    }
}

namespace Nop.Core.Caching
{
    public record CacheKey(string Key);

    public interface IStaticCacheManager
    {
        Task RemoveAsync(CacheKey cacheKey);
    }

    // Caches nothing: settings are read from memory each time
    public class StaticCacheManager : IStaticCacheManager
    {
        public Task RemoveAsync(CacheKey cacheKey) => Task.CompletedTask;
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings;
}

namespace Nop.Core.Domain.Cms
{
    public class WidgetSettings : Configuration.ISettings
    {
        public List<string> ActiveWidgetSystemNames { get; set; } = new();
    }
}

namespace Nop.Core.Infrastructure
{
    public class EngineContext(IServiceProvider serviceProvider)
    {
        public static EngineContext Current { get; set; }

        // Resolves a service from the current request's scope, else from the root
        public T Resolve<T>() => (T)(serviceProvider.GetService<IHttpContextAccessor>()?.HttpContext?.RequestServices ?? serviceProvider).GetService(typeof(T));
    }

    public interface INopFileProvider
    {
        string MapPath(string path);
    }

    public class NopFileProvider(string contentRootPath) : INopFileProvider
    {
        public string MapPath(string path) => Path.Combine(contentRootPath, path.TrimStart('~', '/'));
    }

    public interface INopStartup
    {
        void ConfigureServices(IServiceCollection services, IConfiguration configuration);
    }
}
