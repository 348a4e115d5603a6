using Nop.Web.Framework.Models;

namespace MelveVo.Plugin.Misc.PhoneNumberMask.Models;

/// <summary>
/// Represents a public info model
/// </summary>
public partial record PhoneNumberMaskModel : BaseNopModel
{
    #region Properties

    public string PhoneNumberMask { get; set; }

    public string Placeholder { get; set; }

    #endregion
}
