using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace Obnevio.LoginWinFormsUserControl.Tests
{
    public class LFLoginControlTests
    {
        /// <summary>
        /// Cloud sign-in in a window with its message loop, as a WinForms program runs it, against the
        /// sign-in service stand-in over HTTPS. The browser is the stand-in; the test plays the
        /// service's page, and on the repository selector the user picks Archive.
        /// </summary>
        [Fact]
        public void CloudSignIn_WithSeveralRepositories_AnnouncesThePickedOne_WithTheServicesToken()
        {
            // The package compiles this test; the stand-in that runs in its place takes the page.
            PropertyInfo scriptHost = typeof(CoreWebView2).GetProperty("ScriptHost");
            SynchronizationContext context = SynchronizationContext.Current;
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = true;
            AcsLoginData signedIn = null;
            string selector = null;
            using (var service = new CloudSignInService("C1", "r-1=Contracts=https://r-1.lfs.cloud.test/;r-2=Archive=https://r-2.lfs.cloud.test/"))
            {
                using (var form = new Form())
                {
                    var control = new LFLoginControl { Dock = DockStyle.Fill };
                    form.Controls.Add(control);
                    control.OnLogin += (sender, e) => { signedIn = e.AcsLoginData; form.Close(); };
                    Func<Uri, string, string> page = service.Page(control, "alice");
                    scriptHost.SetValue(null, (Func<Uri, string, string>)((address, script) =>
                    {
                        if (address.AbsoluteUri != "about:blank" || !script.StartsWith("initData("))
                            return page(address, script);
                        selector = script;
                        CoreWebView2 browser = ((WebView2)control.Controls.Find("webView2Control", true)[0]).CoreWebView2;
                        control.BeginInvoke((Action)(() => browser.GetType().GetMethod("PostWebMessageFromPage").Invoke(browser, new object[] { "\"r-2\"" })));
                        return "\"Page initialized.\"";
                    }));
                    form.Shown += async (sender, e) => await control.BeginSigninAsync(acsHost: CloudSignInService.SignInHost);
                    var giveUp = new System.Windows.Forms.Timer { Interval = 30000 };
                    giveUp.Tick += (sender, e) => form.Close();
                    giveUp.Start();
                    Application.Run(form);
                    giveUp.Stop();
                }
                scriptHost.SetValue(null, null);
                SynchronizationContext.SetSynchronizationContext(context);
                WindowsFormsSynchronizationContext.AutoInstall = autoInstall;

                Assert.Contains("\"name\":\"Archive\"", selector);
                Assert.Equal(new[] { "r-2", "r-1" }, signedIn.ServiceEndpoints.LfsEndpoints.Select(e => e.RepositoryId));
                Assert.Equal(service.SessionKey, signedIn.SessionKey);
                Assert.Equal("C1", signedIn.CustomerID);
                // The service's token for the session key, as the control fetched it.
                Assert.Contains("<NameID>alice</NameID>", signedIn.SamlToken);
                Assert.Equal("alice", signedIn.SamlTokenAttributes["http://obnevio.com/identity/claims/catalyst/username"].Single());
            }
        }
    }
}
