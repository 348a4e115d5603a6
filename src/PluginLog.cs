/*
 * Holds fixed plugin identifier strings, a folder name and a date as static get-only properties,
 * each set once by its initializer and never changed afterward.
 */
namespace MelveVo.Plugin.Misc.PhoneNumberMask
{
    public static class PluginLog
    {
        public static string SystemName { get; } = "MelveVo.Plugin.Misc.PhoneNumberMask";
        public static string SystemName2 { get; } = "MelveVo.Plugin.Misc.AddressSnap";
        /// <summary>
        /// Same text as SystemName2 with ".All" appended.
        /// </summary>
        public static string SystemName2All { get; } = "MelveVo.Plugin.Misc.AddressSnap.All";
        public static string SystemName3 { get; } = "Misc.PhoneNumberMask";
        public static string Folder { get; } = "PhoneNumberMask";
        /// <summary>
        /// The DateTime has midnight as its time and Unspecified as its Kind.
        /// </summary>
        public static DateTime NopCommerceReleaseDate { get; } = new DateTime(2022, 1, 5);
    }
}
