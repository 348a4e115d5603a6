/*
 * Renders the phone number mask widget for the given widget zone. It returns empty content when
 * the plugin is disabled or the trimmed mask is empty. Otherwise it passes the trimmed mask and
 * placeholder to the view path that ResolveViewPathHelper resolves.
 */
using MelveVo.Plugin.Misc.PhoneNumberMask.Helpers;
using MelveVo.Plugin.Misc.PhoneNumberMask.Models;

using Microsoft.AspNetCore.Mvc;

using Nop.Web.Framework.Components;

namespace MelveVo.Plugin.Misc.PhoneNumberMask.Components;

[ViewComponent(Name = "WidgetsPhoneNumberMask")]
public class WidgetsPhoneNumberMaskViewComponent : NopViewComponent
{
    private readonly PhoneNumberMaskSettings _phoneNumberMaskSettings;

    public WidgetsPhoneNumberMaskViewComponent(PhoneNumberMaskSettings phoneNumberMaskSettings)
    {
        _phoneNumberMaskSettings = phoneNumberMaskSettings;
    }

    public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
    {
        if (!_phoneNumberMaskSettings.Enabled) return Content("");

        // A null mask counts as empty, and a mask of only spaces trims to empty, so the check
        // below gives no output for either.
        string phoneNumberMask = (_phoneNumberMaskSettings.PhoneNumberMask ?? "").Trim();

        if(string.IsNullOrEmpty(phoneNumberMask)) return Content("");

        var model = new PhoneNumberMaskModel()
        {
            PhoneNumberMask = phoneNumberMask,
            Placeholder = (_phoneNumberMaskSettings.Placeholder ?? "").Trim()
        };

        string viewPath = await ResolveViewPathHelper.GetViewPathAsync("PhoneNumberMask");
        return View(viewPath, model);
    }
}
