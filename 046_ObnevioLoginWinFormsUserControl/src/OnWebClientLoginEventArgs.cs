/*
 * Passes WebClientLoginData, holding either the sharing key or the login error, to OnLogin
 * handlers of WebClientLoginControl.
 */
using System;

namespace Obnevio.LoginWinFormsUserControl
{
    public class OnWebClientLoginEventArgs : EventArgs
    {
        internal OnWebClientLoginEventArgs(WebClientLoginData acsLoginData)
        {
            WebClientLoginData = acsLoginData;
        }
        public WebClientLoginData WebClientLoginData { get; private set; }
    }
}
