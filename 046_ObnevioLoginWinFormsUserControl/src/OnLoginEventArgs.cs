/*
 * Event data holding an AcsLoginData, constructible only within this assembly and read-only to
 * handlers.
 */
using System;

namespace Obnevio.LoginWinFormsUserControl
{
    public class OnLoginEventArgs : EventArgs
    {
        internal OnLoginEventArgs(AcsLoginData acsLoginData)
        {
            AcsLoginData = acsLoginData;
        }
        public AcsLoginData AcsLoginData { get; private set; }
    }
}
