using MelveVo.Plugin.Misc.PhoneNumberMask.Logger;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Infrastructure;

namespace MelveVo.Plugin.Misc.PhoneNumberMask.Infrastructure;

/// <summary>
/// Registers the plugin's services on application startup
/// </summary>
public class NopStartup : INopStartup
{
    /// <summary>
    /// Adds the services that the plugin's classes take and nopCommerce does not provide
    /// </summary>
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<TestDataPlugin>();
        services.AddScoped(serviceProvider => new ZENDATRALogger(serviceProvider.GetRequiredService<PhoneNumberMaskSettings>().showDebugInfo));
    }
}
