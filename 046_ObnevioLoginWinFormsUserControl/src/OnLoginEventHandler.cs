/*
 * Declares the login handler signature, which receives OnLoginEventArgs.
 */
namespace Obnevio.LoginWinFormsUserControl
{
    public delegate void OnLoginEventHandler(object sender, OnLoginEventArgs e);
}
