// The web sites the add-ins' help menus open (WebsiteUtil.GotoWebSite).
namespace Obnevio.OfficePlugin.Base.Utility
{
    public enum OPWebsites
    {
        CustomerSupportCenter, HelpContent, HelpOnline, Home, Homepage, LFSupport, ObnevioSupport, ObnevioSupportSite,
        ObnevioWeb, ObnevioWebSite, OnlineDocumentation, Support
    }
}
