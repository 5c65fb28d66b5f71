/*
 * Carries the LfdsLoginData of a completed sign-in to OnSignin handlers, created only inside this
 * assembly.
 */
using System;

namespace Obnevio.LoginWinFormsUserControl
{
    public class OnLfdsSigninEventArgs : EventArgs
    {
        internal OnLfdsSigninEventArgs(LfdsLoginData lfdsLoginData)
        {
            LfdsLoginData = lfdsLoginData;
        }
        public LfdsLoginData LfdsLoginData { get; private set; }
    }
}
