// Stand-in of nopCommerce's Nop.Web.Framework and Nop.Web admin types: only what the plugin and the store call.
using System.ComponentModel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Infrastructure;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Messages;
using Nop.Services.Security;
using Nop.Services.Stores;

namespace Nop.Web.Framework.Components
{
    public abstract class NopViewComponent : ViewComponent;
}

namespace Nop.Web.Framework.Controllers
{
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// Answers 403 with plain text, whereas nopCommerce's AccessDeniedView redirects to its
        /// access-denied page.
        /// </summary>
        protected virtual IActionResult AccessDeniedView() => StatusCode(403, "Access denied");
    }
}

namespace Nop.Web.Framework.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void AddNopServices(this IServiceCollection services, string contentRootPath)
        {
            services.AddHttpContextAccessor();
            services.AddSingleton<INopFileProvider>(new NopFileProvider(contentRootPath));
            services.AddSingleton<IWebHelper, WebHelper>();
            services.AddSingleton<IStaticCacheManager, StaticCacheManager>();
            services.AddSingleton<ISettingService, SettingService>();
            services.AddSingleton<ILocalizationService, LocalizationService>();
            services.AddSingleton<INotificationService, NotificationService>();
            services.AddSingleton<IPermissionService, PermissionService>();
        }
    }
}

namespace Nop.Web.Framework.Infrastructure
{
    public static class PublicWidgetZones
    {
        public static string AddressBottom => "address_bottom";
        public static string BodyEndHtmlTagBefore => "body_end_html_tag_before";
    }
}

namespace Nop.Web.Framework.Models
{
    public record BaseNopModel;
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    public class NopResourceDisplayNameAttribute(string resourceKey) : DisplayNameAttribute(resourceKey)
    {
        public override string DisplayName => EngineContext.Current.Resolve<ILocalizationService>().GetResourceAsync(DisplayNameValue).Result;
    }
}

namespace Nop.Web.Areas.Admin.Controllers
{
    [Area("Admin")]
    public abstract class BaseAdminController : Framework.Controllers.BaseController;
}

namespace Nop.Web.Areas.Admin.Models.Common
{
    public enum SystemWarningLevel
    {
        /// <summary>
        /// Only this level is defined; nopCommerce's enum also has others such as Pass, Warning and
        /// Fail.
        /// </summary>
        CopyrightRemovalKey
    }

    public class SystemWarningModel
    {
        public SystemWarningLevel Level { get; set; }
        public string Text { get; set; }
        public bool DontEncode { get; set; }
    }

    public class SystemWarningCreatedEvent
    {
        public IList<SystemWarningModel> SystemWarnings { get; } = [];
    }
}
