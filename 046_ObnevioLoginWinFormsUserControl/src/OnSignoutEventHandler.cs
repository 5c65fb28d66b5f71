/*
 * Declares the sign-out handler signature; it passes plain EventArgs without data.
 */
using System;

namespace Obnevio.LoginWinFormsUserControl
{
    public delegate void OnSignoutEventHandler(object sender, EventArgs e);
}
