// Stand-in for the Edge WebView2 WinForms control (Microsoft.Web.WebView2.WinForms), the members
// the sign-in controls call: an empty control over the stand-in CoreWebView2, which renders
// nothing (see CoreWebView2).
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>Setting it navigates; null until the core is made.</summary>
        public Uri Source
        {
            get { return CoreWebView2 == null ? null : new Uri(CoreWebView2.Source); }
            set { CoreWebView2.Navigate(value.AbsoluteUri); }
        }

        /// <summary>As the browser does, the core is made once the control's window exists.</summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (!IsHandleCreated)
            {
                TaskCompletionSource<object> created = new TaskCompletionSource<object>();
                EventHandler handler = null;
                handler = (sender, e) =>
                {
                    HandleCreated -= handler;
                    EnsureCoreWebView2Async(environment);
                    created.TrySetResult(null);
                };
                HandleCreated += handler;
                return created.Task;
            }
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2();
                // As a browser does, a navigation completes later, on the control's thread.
                CoreWebView2.NavigationCompleted += (sender, e) => BeginInvoke((Action)(() => NavigationCompleted?.Invoke(this, e)));
            }
            return Task.CompletedTask;
        }
    }
}
