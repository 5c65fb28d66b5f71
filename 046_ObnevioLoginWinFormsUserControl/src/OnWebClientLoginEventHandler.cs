/*
 * Declares the web client login handler signature, receiving OnWebClientLoginEventArgs.
 */
namespace Obnevio.LoginWinFormsUserControl
{
    public delegate void OnWebClientLoginEventHandler(object sender, OnWebClientLoginEventArgs e);
}
