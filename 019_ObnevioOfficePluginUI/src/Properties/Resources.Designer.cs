using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Obnevio.OfficePlugin.UI.Properties
{
  [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [DebuggerNonUserCode]
  internal class Resources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
          resourceMan = new ResourceManager("Obnevio.OfficePlugin.UI.Properties.Resources", typeof (Resources).Assembly);
        return resourceMan;
      }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get => resourceCulture;
      set => resourceCulture = value;
    }

    internal static Bitmap LF => (Bitmap) ResourceManager.GetObject(nameof (LF), resourceCulture);

    internal static string Detach_Repository => ResourceManager.GetString(nameof (Detach_Repository), resourceCulture);

    internal static string ERR13037 => ResourceManager.GetString(nameof (ERR13037), resourceCulture);

    internal static string ERR9002 => ResourceManager.GetString(nameof (ERR9002), resourceCulture);

    internal static string ERROR_CAPTAIN => ResourceManager.GetString(nameof (ERROR_CAPTAIN), resourceCulture);

    internal static string Error_Volume_Not_Found => ResourceManager.GetString(nameof (Error_Volume_Not_Found), resourceCulture);

    internal static string Label_SaveToLF_Name => ResourceManager.GetString(nameof (Label_SaveToLF_Name), resourceCulture);

    internal static string NoneLevelName => ResourceManager.GetString(nameof (NoneLevelName), resourceCulture);

    internal static string RES12008 => ResourceManager.GetString(nameof (RES12008), resourceCulture);

    internal static string RES12009 => ResourceManager.GetString(nameof (RES12009), resourceCulture);

    internal static string RES12018 => ResourceManager.GetString(nameof (RES12018), resourceCulture);

    internal static string RES12025 => ResourceManager.GetString(nameof (RES12025), resourceCulture);

    internal static string RES12026 => ResourceManager.GetString(nameof (RES12026), resourceCulture);

    internal static string RES12031 => ResourceManager.GetString(nameof (RES12031), resourceCulture);

    internal static string RES12035 => ResourceManager.GetString(nameof (RES12035), resourceCulture);

    internal static string RES12038 => ResourceManager.GetString(nameof (RES12038), resourceCulture);

    internal static string RES12042 => ResourceManager.GetString(nameof (RES12042), resourceCulture);

    internal static string RES12053 => ResourceManager.GetString(nameof (RES12053), resourceCulture);

    internal static string RES12054 => ResourceManager.GetString(nameof (RES12054), resourceCulture);

    internal static string RES12056 => ResourceManager.GetString(nameof (RES12056), resourceCulture);

    internal static string RES12058 => ResourceManager.GetString(nameof (RES12058), resourceCulture);

    internal static string RES12059 => ResourceManager.GetString(nameof (RES12059), resourceCulture);

    internal static string RES12060 => ResourceManager.GetString(nameof (RES12060), resourceCulture);

    internal static string RES12061 => ResourceManager.GetString(nameof (RES12061), resourceCulture);

    internal static string RES12062 => ResourceManager.GetString(nameof (RES12062), resourceCulture);

    internal static string RES12063 => ResourceManager.GetString(nameof (RES12063), resourceCulture);

    internal static string RES12065 => ResourceManager.GetString(nameof (RES12065), resourceCulture);

    internal static string RES12074 => ResourceManager.GetString(nameof (RES12074), resourceCulture);

    internal static string RES13502 => ResourceManager.GetString(nameof (RES13502), resourceCulture);

    internal static string RES13533 => ResourceManager.GetString(nameof (RES13533), resourceCulture);

    internal static string RES13534 => ResourceManager.GetString(nameof (RES13534), resourceCulture);

    internal static string RES13535 => ResourceManager.GetString(nameof (RES13535), resourceCulture);

    internal static string RES13536 => ResourceManager.GetString(nameof (RES13536), resourceCulture);

    internal static string RES13550 => ResourceManager.GetString(nameof (RES13550), resourceCulture);

    internal static string RES13559 => ResourceManager.GetString(nameof (RES13559), resourceCulture);

    internal static string RES13560 => ResourceManager.GetString(nameof (RES13560), resourceCulture);

    internal static string RES13579 => ResourceManager.GetString(nameof (RES13579), resourceCulture);

    internal static string RES13603 => ResourceManager.GetString(nameof (RES13603), resourceCulture);

    internal static string RES13609 => ResourceManager.GetString(nameof (RES13609), resourceCulture);

    internal static string RES13616 => ResourceManager.GetString(nameof (RES13616), resourceCulture);

    internal static string RES_QUICK_SEARCH => ResourceManager.GetString(nameof (RES_QUICK_SEARCH), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_ADD => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_ADD), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_CONFIRM_DELETE => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_CONFIRM_DELETE), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_DELETE => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_DELETE), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_EDIT => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_EDIT), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_HEADER => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_HEADER), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_NEW_NAME => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_NEW_NAME), resourceCulture);

    internal static string STR_ARCHIVE_EMAIL_PROFILE_TITLE => ResourceManager.GetString(nameof (STR_ARCHIVE_EMAIL_PROFILE_TITLE), resourceCulture);

    internal static string SearchTitle => ResourceManager.GetString(nameof (SearchTitle), resourceCulture);

    internal static string WARNING_CAPTAIN => ResourceManager.GetString(nameof (WARNING_CAPTAIN), resourceCulture);
  }
}
