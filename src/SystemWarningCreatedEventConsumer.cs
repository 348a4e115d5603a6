/*
 * Adds a warning to the admin system warnings list whenever GetMessageAboutLicenceAsync returns a
 * non-empty message, prefixing the text with the plugin system name.
 */
using Nop.Services.Events;
using Nop.Services.Stores;
using Nop.Web.Areas.Admin.Models.Common;

namespace MelveVo.Plugin.Misc.PhoneNumberMask
{

    public class SystemWarningCreatedEventConsumer : IConsumer<SystemWarningCreatedEvent>
    {
        private readonly TestDataPlugin _testDataPlugin;

        public SystemWarningCreatedEventConsumer(TestDataPlugin testDataPlugin)
        {
            _testDataPlugin = testDataPlugin;
        }

        public async Task HandleEventAsync(SystemWarningCreatedEvent eventMessage)
        {
            var message = await _testDataPlugin.GetMessageAboutLicenceAsync();
            if (string.IsNullOrEmpty(message))
                return;

            // DontEncode is set, so the message text reaches the page without HTML encoding.
            eventMessage.SystemWarnings.Add(new SystemWarningModel()
            {
                Level = SystemWarningLevel.CopyrightRemovalKey,
                Text = PluginLog.SystemName + ": " + message,
                DontEncode = true,
            });
        }
    }
}
