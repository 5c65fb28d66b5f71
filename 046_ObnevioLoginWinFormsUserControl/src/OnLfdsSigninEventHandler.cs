/*
 * Declares the sign-in handler signature, which receives OnLfdsSigninEventArgs.
 */
namespace Obnevio.LoginWinFormsUserControl
{
    public delegate void OnLfdsSigninEventHandler(object sender, OnLfdsSigninEventArgs e);
}
