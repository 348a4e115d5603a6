// The stand-in store: the part of nopCommerce's host program that loads the plugin and runs its jobs.
using System.Net;
using System.Runtime.Loader;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.FileProviders;
using Nop.Core.Configuration;
using Nop.Core.Infrastructure;
using Nop.Services.Configuration;
using Nop.Services.Events;
using Nop.Services.Plugins;
using Nop.Web;
using Nop.Web.Areas.Admin.Models.Common;
using Nop.Web.Framework.Extensions;

var builder = WebApplication.CreateBuilder(args);
var pluginsPath = Path.Combine(builder.Environment.ContentRootPath, "Plugins");

// Expects exactly one plugin.json under Plugins and throws on none or several, while nopCommerce
// loads every plugin it finds.
var descriptorPath = Directory.GetFiles(pluginsPath, "plugin.json", SearchOption.AllDirectories).Single();
var descriptor = JsonSerializer.Deserialize<PluginDescriptor>(File.ReadAllText(descriptorPath));
string AssemblyPath(string fileName) => Path.Combine(Path.GetDirectoryName(descriptorPath), fileName);
AssemblyLoadContext.Default.Resolving += (context, name) => File.Exists(AssemblyPath(name.Name + ".dll")) ? context.LoadFromAssemblyPath(AssemblyPath(name.Name + ".dll")) : null;
var pluginAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(AssemblyPath(descriptor.FileName));
var pluginTypes = pluginAssembly.GetTypes().Where(type => type.IsClass && !type.IsAbstract).ToList();

builder.Services.AddNopServices(builder.Environment.ContentRootPath);
builder.Services.AddScoped(serviceProvider =>
{
    var plugin = (BasePlugin)ActivatorUtilities.CreateInstance(serviceProvider, pluginTypes.Single(type => type.IsSubclassOf(typeof(BasePlugin))));
    plugin.PluginDescriptor = descriptor;
    return plugin;
});
// Each settings type is loaded with no store given, whereas nopCommerce's own startup loads
// settings for the current store.
foreach (var type in pluginTypes.Append(typeof(Nop.Core.Domain.Cms.WidgetSettings)).Where(type => type.IsAssignableTo(typeof(ISettings))))
    builder.Services.AddScoped(type, serviceProvider => serviceProvider.GetRequiredService<ISettingService>().LoadSettingAsync(type).Result);
foreach (var type in pluginTypes)
{
    foreach (var consumer in type.GetInterfaces().Where(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IConsumer<>)))
        builder.Services.AddScoped(consumer, type);
    if (type.IsAssignableTo(typeof(INopStartup)))
        ((INopStartup)Activator.CreateInstance(type)).ConfigureServices(builder.Services, builder.Configuration);
}
builder.Services.AddControllersWithViews().AddApplicationPart(pluginAssembly).AddRazorRuntimeCompilation();

var app = builder.Build();
EngineContext.Current = new EngineContext(app.Services);
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(pluginsPath), RequestPath = "/Plugins" });
app.MapControllerRoute("areas", "{area:exists}/{controller}/{action=Index}");
app.MapDefaultControllerRoute();
app.MapLicenseServer();

app.MapGet("/Admin/Plugin/List", (BasePlugin plugin) => Results.Content($"""
    <!DOCTYPE html><title>Plugins</title>
    <form method="post" action="/Admin/Plugin/{(descriptor.Installed ? "Uninstall" : "Install")}">{descriptor.FriendlyName}
    <button>{(descriptor.Installed ? "Uninstall" : "Install")}</button>{(descriptor.Installed ? $"<a href=\"{plugin.GetConfigurationPageUrl()}\">Configure</a>" : "")}</form>
    """, "text/html"));
app.MapPost("/Admin/Plugin/{action:regex(^(Install|Uninstall)$)}", async (string action, BasePlugin plugin) =>
{
    // Installs or uninstalls at once, while nopCommerce's admin only marks the plugin and applies
    // the change when the application restarts.
    await (action == "Install" ? plugin.InstallAsync() : plugin.UninstallAsync());
    return Results.Redirect("/Admin/Plugin/List");
});
app.MapGet("/Admin/Common/Warnings", async (IServiceProvider services) =>
{
    var warnings = new SystemWarningCreatedEvent();
    if (descriptor.Installed)
        foreach (var consumer in services.GetServices<IConsumer<SystemWarningCreatedEvent>>())
            await consumer.HandleEventAsync(warnings);
    return Results.Content("<!DOCTYPE html><title>Warnings</title>" + string.Concat(warnings.SystemWarnings
        .Select(warning => $"<p>{(warning.DontEncode ? warning.Text : WebUtility.HtmlEncode(warning.Text))}</p>")), "text/html");
});

app.Run();

public class HomeController : Controller
{
    public IActionResult Index() => View();
}

public partial class Program;
