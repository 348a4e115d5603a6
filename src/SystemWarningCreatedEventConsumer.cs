using Nop.Services.Events;
using Nop.Services.Stores;
using Nop.Web.Areas.Admin.Models.Common;

namespace MelveVo.Plugin.Misc.PhoneNumberMask
{

    public class SystemWarningCreatedEventConsumer : IConsumer<SystemWarningCreatedEvent>
    {
        private readonly TestDataPlugin _TestDataPlugin;

        public SystemWarningCreatedEventConsumer(TestDataPlugin TestDataPlugin)
        {
            _TestDataPlugin = TestDataPlugin;
        }

        public async Task HandleEventAsync(SystemWarningCreatedEvent eventMessage)
        {
            var message = await _TestDataPlugin.GetMessageAboutLicenceAsync();
            if (string.IsNullOrEmpty(message))
                return;

            eventMessage.SystemWarnings.Add(new SystemWarningModel()
            {
                Level = SystemWarningLevel.CopyrightRemovalKey,
                Text = PluginLog.SystemName + ": " + message,
                DontEncode = true,
            });
        }
    }
}
