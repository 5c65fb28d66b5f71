using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector.Tests;
using Obnevio.OfficePlugin.UI;
using Obnevio.WebAccess.ClientLib;
using Xunit;

namespace Obnevio.OfficePlugin.Common.Tests
{
    /// <summary>
    /// The connector the add-ins hold: a repository not signed in is signed in on its first use,
    /// with the sign-in dialog, which the tests answer through its controls as a user would.
    /// </summary>
    public class ConnectorProxyTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly List<string> shown = new List<string>();

        public ConnectorProxyTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        private ConnectorProxy NewProxy()
        {
            return new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", WAURL = "http://127.0.0.1:" + server.Port + "/WebAccess/OfficeIntegrationService.asmx" }));
        }

        /// <summary>Runs the call while the modal windows it opens are answered: each once, when it takes input; message boxes are recorded and closed.</summary>
        private T WithDialogs<T>(Func<T> call, Func<Form, bool> answer)
        {
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Enabled && !answered.Contains(f)).ToList())
                    {
                        answered.Add(form);
                        shown.Add(form.GetType().Name + ": " + string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)));
                        if (form is LogInDialog)
                        {
                            // answered after this tick, so the message box it may show is answered by the next ones; again after a refused password
                            form.BeginInvoke((MethodInvoker)delegate
                            {
                                if (!answer(form))
                                    answered.Remove(form);
                            });
                        }
                        else
                        {
                            form.DialogResult = DialogResult.OK;
                        }
                    }
                };
                timer.Start();
                return call();
            }
        }

        private static void SignIn(Form dialog, string password)
        {
            Find<TextBox>(dialog, "uxUserNameValue").Text = "admin";
            Find<TextBox>(dialog, "uxPasswordValue").Text = password;
            Find<Button>(dialog, "uxOK").PerformClick();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void FirstUse_AfterAWrongPassword_SignsInWithTheRightOne()
        {
            ConnectorProxy proxy = NewProxy();
            int tries = 0;

            CommonEntry root = WithDialogs(() => proxy.GetEntry(1), dialog =>
            {
                SignIn(dialog, ++tries == 1 ? "wrong" : "admin");
                return tries > 1;
            });

            Assert.Equal(1, root.Id);
            Assert.True(proxy.Authenticated);
            Assert.Equal(2, tries);
            // the refused password was told to the user
            Assert.Contains(shown, s => s.StartsWith("MessageBoxForm"));
        }

        [Fact]
        public void CancelledSignIn_EndsTheOperationAsCancelled()
        {
            ConnectorProxy proxy = NewProxy();

            Assert.Throws<BogusException>(() => WithDialogs(() => proxy.GetEntry(1), dialog =>
            {
                Find<Button>(dialog, "uxCancel").PerformClick();
                return true;
            }));
            Assert.False(proxy.Authenticated);
        }

        /// <summary>The download of the document model runs the export through the proxy: a lost connection asks for a reconnect rather than failing.</summary>
        [Fact]
        public void ProxyOperation_AfterTheConnectionIsLost_AsksForAReconnect()
        {
            ConnectorProxy proxy = new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", ServerName = "127.0.0.1", Port = server.Port }));
            proxy.Login("admin", "admin");
            proxy.LogOut();
            bool reconnect = false;

            object result = proxy.ExecuteOperation("ExportEdoc", new object[] { 1, Path.Combine(Path.GetTempPath(), unique + ".out") }, ref reconnect, true);

            Assert.Null(result);
            Assert.True(reconnect);
        }
    }
}
