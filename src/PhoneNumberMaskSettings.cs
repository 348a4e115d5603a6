using Nop.Core.Configuration;

namespace MelveVo.Plugin.Misc.PhoneNumberMask;

public class PhoneNumberMaskSettings : ISettings
{
    /// <summary>
    /// Gets or sets a value indicating whether this plugin is enable
    /// </summary>
    public bool Enabled { get; set; }
    /// <summary>
    /// Gets or sets text of phone mask
    /// </summary>
    public string PhoneNumberMask { get; set; }

    /// <summary>
    /// Gets or sets a text of placeholder
    /// </summary>
    public string Placeholder { get; set; }

    /// <summary>
    /// Gets or sets a serial number of the license key
    /// </summary>
    public string? SerialNumber { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether log debugging information is collected.
    /// </summary>
    public bool showDebugInfo { get; set; }
}
