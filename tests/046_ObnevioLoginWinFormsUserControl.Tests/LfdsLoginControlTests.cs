using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Obnevio.WebtoolsAgent;
using Xunit;

namespace Obnevio.LoginWinFormsUserControl.Tests
{
    public class LfdsLoginControlTests
    {
        public LfdsLoginControlTests()
        {
            // Outside the sign-in page test the control's awaits continue on the pool, as no
            // message loop runs on the test's thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        private const string Saml = "<Assertion xmlns=\"urn:oasis:names:tc:SAML:2.0:assertion\"><AttributeStatement><Attribute Name=\"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress\"><AttributeValue>alice@example.com</AttributeValue></Attribute></AttributeStatement></Assertion>";

        [Fact]
        public async System.Threading.Tasks.Task CachedCredentials_AreReadAndClearedInTheAgent_UnderTheServersDirectorySts()
        {
            // The address carries port 5048, yet the expected STS URI has none: the port is not
            // carried over.
            using (var server = new ServerProperties("ds.example:5048", "My Realm"))
            {
                // The reply holds two entries. Only entry 1 has a repository name matching
                // "Contracts", ignoring case. Two commands are expected, one per call.
                var agent = new AgentLoginCache(new Dictionary<string, string>
                {
                    { "Count", "2" },
                    { "0.SessionToken", "other" }, { "0.RepositoryName", "Archive" },
                    { "1.SessionToken", AgentLoginCache.SessionToken(Saml) }, { "1.RepositoryName", "CONTRACTS" },
                }, 2);
                var control = new LfdsLoginControl();

                CachedCredentials cached = await control.GetCachedCredentialsAsync("127.0.0.1", "Contracts", "Tests", server.Port);
                await control.ClearCachedCredentialsAsync("127.0.0.1", "Contracts", "Tests", server.Port);

                // The STS URI is https on the directory host plus /LFDSSTS. The realm appears in
                // the embedded form URI escaped, as "My%20Realm".
                Assert.Equal(new Uri("https://ds.example/LFDSSTS"), control.LfdsStsUri);
                Assert.Equal("https://ds.example/LFDSSTS/embedded?database=My%20Realm", control.LfdsStsEmbeddedLoginFormUri.AbsoluteUri);
                Assert.Equal("CONTRACTS", cached.AccountProperties.RepositoryName);
                Assert.Equal(Saml, cached.CreateSamlFromSessionToken());
                // Both commands arrive in call order, each carrying the STS URI.
                Assert.Equal(new[] { "GetCredentials", "ClearCredentials" }, agent.Commands.Select(c => c.Key));
                Assert.All(agent.Commands, c => Assert.Equal("https://ds.example/LFDSSTS", c.Value["StsUri"]));
            }
        }

        /// <summary>
        /// Runs the control in a window with its message loop. The browser is the stand-in; the test
        /// answers its page scripts as the directory's login page does once the user has signed in.
        /// The sign-in is cached in the running Webtools Agent, where the next sign-in finds it.
        /// </summary>
        [Fact]
        public void DirectorySignIn_OnTheLoginPage_IsAnnounced_AndCachedInTheAgent_ForTheNextSignIn()
        {
            using (var server = new ServerProperties("ds.example", "My Realm"))
            using (new WebtoolsAgent())
            {
                // Only scripts run on /LFDSSTS/embedded are answered. getSamlToken returns a JSON
                // string literal. getUsername returns "null", so the user name asserted below must
                // come from the assertion's email claim.
                Func<Uri, string, string> page = (address, script) => address.AbsolutePath != "/LFDSSTS/embedded" ? null
                    : script == "getSamlToken()" ? Newtonsoft.Json.JsonConvert.SerializeObject(Saml) : script == "getUsername()" ? "null" : null;
                // The package compiles this test; the stand-in that runs in its place takes the page.
                var scriptHost = typeof(CoreWebView2).GetProperty("ScriptHost");
                // The script host is a static property, so it is set to null after the window
                // closes to keep it away from other tests.
                scriptHost.SetValue(null, page);
                LfdsLoginData signedIn = null;
                Uri stsUri = null;
                // The window's message loop runs on the test's thread, with no WinForms
                // synchronization context (see the constructor).
                using (var form = new Form())
                {
                    var control = new LfdsLoginControl { Dock = DockStyle.Fill };
                    form.Controls.Add(control);
                    // Closing the form ends Application.Run.
                    control.OnSignin += (sender, e) => { signedIn = e.LfdsLoginData; form.Close(); };
                    form.Shown += async (sender, e) => stsUri = await control.BeginSigninAsync("127.0.0.1", "Contracts", "Tests", server.Port);
                    // After 20 s the form closes regardless, so Application.Run always returns.
                    // Without a sign-in, signedIn stays null and the asserts fail.
                    var giveUp = new System.Windows.Forms.Timer { Interval = 20000 };
                    giveUp.Tick += (sender, e) => form.Close();
                    giveUp.Start();
                    Application.Run(form);
                }
                scriptHost.SetValue(null, null);

                Assert.Equal(new Uri("https://ds.example/LFDSSTS"), stsUri);
                Assert.Equal(Saml, signedIn.SamlToken);
                Assert.Equal("alice@example.com", signedIn.Username);
                // A fresh control asks for "CONTRACTS" and finds the entry cached under
                // "Contracts", so the lookup ignores case. The stored name keeps the case given at
                // sign-in.
                CachedCredentials cached = new LfdsLoginControl().GetCachedCredentialsAsync("127.0.0.1", "CONTRACTS", "Tests", server.Port).GetAwaiter().GetResult();
                Assert.Equal(Saml, cached.CreateSamlFromSessionToken());
                Assert.Equal("Contracts", cached.AccountProperties.RepositoryName);
                Assert.Equal("Tests", cached.AccountProperties.SourceApplication);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task ServerWithoutDirectoryAddress_GivesNoStsUri_AndNoCredentials()
        {
            // No lfdsaddress element and an empty realm.
            using (var server = new ServerProperties(null, ""))
            {
                var control = new LfdsLoginControl();

                Assert.Null(await control.GetLfdsStsUriAsync("127.0.0.1", "Contracts", "Tests", server.Port));
                Assert.Null(await control.GetCachedCredentialsAsync("127.0.0.1", "Contracts", "Tests", server.Port));
                Assert.Null(control.LfdsStsEmbeddedLoginFormUri);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task AgentNotRunning_GivesNoCachedCredentials_WithoutThrowing()
        {
            // No pipe server runs here, so the agent lookup must come back null rather than throw.
            using (var server = new ServerProperties("ds.example", null))
            {
                var control = new LfdsLoginControl();

                Assert.Null(await control.GetCachedCredentialsAsync("127.0.0.1", "Contracts", "Tests", server.Port));
                Assert.Equal(new Uri("https://ds.example/LFDSSTS"), control.LfdsStsUri);
            }
        }

        [Fact]
        public void EmptySessionToken_CannotBeMadeIntoSaml()
        {
            Assert.Throws<InvalidOperationException>(() => new CachedCredentials { SessionToken = "" }.CreateSamlFromSessionToken());
        }
    }
}
