/*
 * Supplies Word-specific values to the OfficeProxy base by overriding its two hooks: the
 * application info and the executable name.
 */
using Obnevio.OfficePlugin.Resource;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    internal class WordProxy : OfficeProxy
    {
        /// <summary>
        /// Constructor for Word application.
        /// </summary>
        public WordProxy()
            : base()
        {
        }

        protected override OfficeAppInfo GetOfficeAppInfo()
        {
            return new OfficeAppInfo(OfficeUtil.GetWordPath(), "WINWORD", "Word.Application", 
                "/n");
        }

        protected override string GetOfficeType()
        {
            // Unlike the bare "WINWORD" passed in the application info, this value includes the
            // ".exe" extension.
            return "WINWORD.exe";
        }
    }
}
