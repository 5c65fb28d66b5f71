using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Xunit;
using Obnevio.LoginWinFormsUserControl.Tests;

namespace Obnevio.Capture.Login.Tests
{
    public class CloudSignInTests
    {
        /// <summary>
        /// The dialog with the cloud tab alone, its message loop as a WinForms program runs it, against
        /// the sign-in service stand-in over HTTPS. The browser is the stand-in; the test plays the
        /// service's page, where the user signs in to a customer with one repository.
        /// </summary>
        [Fact]
        public void CloudSignIn_ClosesTheDialog_WithTheServicesTokenForTheRepository()
        {
            var scriptHost = typeof(CoreWebView2).GetProperty("ScriptHost");
            SynchronizationContext context = SynchronizationContext.Current;
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = true;
            using (var service = new CloudSignInService("C1", "r-1=Contracts=https://r-1.lfs.cloud.test/"))
            using (var form = new LoginForm(customerID: "C1", acsHost: CloudSignInService.SignInHost))
            {
                scriptHost.SetValue(null, service.Page(form, "alice"));
                var giveUp = new System.Windows.Forms.Timer { Interval = 30000 };
                giveUp.Tick += (sender, e) => form.Close();
                giveUp.Start();
                Application.Run(form);
                giveUp.Stop();
                scriptHost.SetValue(null, null);
                SynchronizationContext.SetSynchronizationContext(context);
                WindowsFormsSynchronizationContext.AutoInstall = autoInstall;

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("https://accounts.cloud.test/acs", form.AcsLoginData.Server);
                Assert.Equal("r-1.lfs.cloud.test", form.AcsLoginData.Repository);
                Assert.Equal(service.SessionKey, form.AcsLoginData.SessionKey);
                Assert.Equal("alice", form.AcsLoginData.Username);
                Assert.Contains("<NameID>alice</NameID>", form.AcsLoginData.SamlToken);
                Assert.Null(form.RepoLoginData);
            }
        }
    }
}
