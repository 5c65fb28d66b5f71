using System;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Obnevio.Capture.Login;
using Xunit;

namespace Obnevio.Capture.Login.Tests
{
    public class LoginFormTests
    {
        public LoginFormTests()
        {
            // The dialog's message loop runs on the test's thread, with no WinForms synchronization
            // context: the sign-in control's awaits complete at once or continue on the pool.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// Searches all descendants. Indexing [0] throws when no control has that name, so a
        /// renamed control fails the test here.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void RepositorySignIn_IsValidatedByTheCaller_AndReturnedOnOK()
        {
            RepoLoginData validated = null;
            using (var form = new LoginForm(server: "lfs", repository: "Contracts", username: "alice", password: "secret",
                validateCallback: data => { validated = data; return true; }))
            {
                form.Show();
                var tabs = Find<TabControl>(form, "tabLogin");
                // Without supportLFDS only the repository tab exists.
                Assert.Single(tabs.TabPages);

                // Validate hands the form's current entries to the callback. A true result shows
                // the success label.
                Find<Button>(form, "btnValidate").PerformClick();
                Assert.Equal("alice", validated.Username);
                Assert.Equal("secret", Util.ConvertSecureStringToString(validated.Password));
                Assert.True(Find<Label>(form, "uxValidationSuccess").Visible);

                // The name is changed after validating: OK must return the text box's value at
                // that moment, not the validated data.
                Find<TextBox>(form, "txtUserName").Text = "bob";
                Find<Button>(form, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("bob", form.RepoLoginData.Username);
                Assert.Equal("secret", Util.ConvertSecureStringToString(form.RepoLoginData.Password));
                // A repository sign-in sets only RepoLoginData. The other two results stay null.
                Assert.Null(form.AcsLoginData);
                Assert.Null(form.LfdsLoginData);
            }
        }

        [Fact]
        public void FailingValidation_ShowsTheFailureAndItsMessage()
        {
            using (var form = new LoginForm(server: "lfs", repository: "Contracts", username: "alice", password: "wrong",
                validateCallback: data => throw new UnauthorizedAccessException("Bad user name or password.")))
            {
                form.Show();
                Find<Button>(form, "btnValidate").PerformClick();

                Assert.True(Find<Label>(form, "uxValidationFailed").Visible);
                Assert.False(Find<Label>(form, "uxValidationSuccess").Visible);
                Assert.Equal("Bad user name or password.", Find<Label>(form, "uxValidationDetails").Text);
            }
        }

        [Fact]
        public void WithoutUserName_WindowsAuthenticationIsReturned_AsEmptyNameAndNoPassword()
        {
            // With no user name the dialog uses Windows authentication. Validation is hidden and
            // the name field is disabled.
            using (var form = new LoginForm(server: "lfs", repository: "Contracts"))
            {
                form.Show();
                Assert.False(Find<Button>(form, "btnValidate").Visible);
                Assert.False(Find<TextBox>(form, "txtUserName").Enabled);

                Find<Button>(form, "btnOK").PerformClick();
                Assert.Equal(string.Empty, form.RepoLoginData.Username);
                Assert.Null(form.RepoLoginData.Password);
            }
        }

        /// <summary>
        /// The directory tab signs in on its first selection. The browser is the stand-in; the test
        /// answers its page scripts as the directory's login page does once the user has signed in.
        /// </summary>
        [Fact]
        public void DirectorySignIn_ClosesTheDialog_WithTheDirectoryLogin()
        {
            const string saml = "<Assertion xmlns=\"urn:oasis:names:tc:SAML:2.0:assertion\"/>";
            // The dialog names the server without a port, so its server endpoint is played on port 80.
            using (var server = new ServerProperties("ds.example", "My Realm", 80))
            {
                // Script results are JSON, so the answers are JSON string literals with inner
                // quotes escaped. Only the embedded sign-in page answers, and any other script or
                // page gets null.
                Func<Uri, string, string> page = (address, script) => address.AbsolutePath != "/LFDSSTS/embedded" ? null
                    : script == "getSamlToken()" ? "\"" + saml.Replace("\"", "\\\"") + "\"" : script == "getUsername()" ? "\"alice\"" : null;
                // ScriptHost is static. It is set before the form exists and cleared after the run
                // so it can't reach later tests.
                var scriptHost = typeof(CoreWebView2).GetProperty("ScriptHost");
                scriptHost.SetValue(null, page);
                using (var form = new LoginForm(supportLFDS: true, server: "127.0.0.1", repository: "Contracts"))
                {
                    // Selecting the directory tab after Shown is what starts the sign-in, which
                    // runs on its first selection.
                    form.Shown += (sender, e) => Find<TabControl>(form, "tabLogin").SelectedTab = (TabPage)Find<Control>(form, "tabPageLFDS");
                    // If sign-in never completes, this closes the dialog after 20 s.
                    // Application.Run then returns and the asserts fail instead of the test
                    // hanging.
                    var giveUp = new Timer { Interval = 20000 };
                    giveUp.Tick += (sender, e) => form.Close();
                    giveUp.Start();
                    // A real message loop is needed here, not Show, because sign-in finishes
                    // asynchronously and closes the dialog itself.
                    Application.Run(form);
                    giveUp.Stop();
                    scriptHost.SetValue(null, null);

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal("alice", form.LfdsLoginData.Username);
                    Assert.Equal(saml, form.LfdsLoginData.SamlToken);
                    Assert.Null(form.RepoLoginData);
                }
            }
        }
    }
}
