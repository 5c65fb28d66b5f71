/*
 * Declares a control set up from a URL string, exposing login data and a login event.
 */
using System.Threading.Tasks;

namespace Obnevio.LoginWinFormsUserControl
{
    public interface IWebClientLoginControl
    {
        WebClientLoginData WebClientLoginData { get; }

        Task InitAsync(string waUrl);

        event OnWebClientLoginEventHandler OnLogin;
    }
}
