/*
 * Carries the plugin's admin configuration form values; each labelled property takes its display
 * text from the locale resource key in its NopResourceDisplayName attribute.
 */
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.PhoneNumberMask.Models;

/// <summary>
/// Represents the model to configure the plugin
/// </summary>
public record ConfigureModel : BaseNopModel
{
    #region Properties

    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.Enabled")]
    public bool Enabled { get; set; }

    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.PhoneNumberMask")]
    public string PhoneNumberMask { get; set; }


    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.Placeholder")]
    public string Placeholder { get; set; }

    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.SerialNumber")]
    public string? SerialNumber { get; set; }

    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.StoreUrl")]
    public string StoreUrl { get; set; }

    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.PhoneNumberMask.Settings.showDebugInfo")]
    public bool showDebugInfo { get; set; }

    /// <summary>
    /// LicenseStatus and TrialPeriodEnd are the only properties here without a resource label
    /// attribute.
    /// </summary>
    public LicenseStatus LicenseStatus { get; set; }
    public string TrialPeriodEnd { get; set; }

    #endregion
}
