/*
 * Static entry point that installs the caller's IWopiHost as the handler on the shared
 * WopiHostWrapper.
 */
namespace Obnevio.MelriZa
{
    public class WopiHostHelper
    {
        private WopiHostHelper()
        {
        }

        public static void RegisterAccessTokenHandler(IWopiHost handler)
        {
            WopiHostWrapper wrapper = WopiHostWrapper.Instance;
            wrapper.SetHandler(handler);
        }
    }
}
