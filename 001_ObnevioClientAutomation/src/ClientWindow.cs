// Stand-in: a window of a running desktop client (a host program reached over COM).
namespace Obnevio.ClientAutomation
{
    public class ClientWindow
    {
        public virtual bool IsLoggedIn()
        {
            return false;
        }
    }
}
