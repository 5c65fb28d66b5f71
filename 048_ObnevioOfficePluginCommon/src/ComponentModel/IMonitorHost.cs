/*
 * Lets a caller ask its host for a MonitorInfo.
 */
namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public interface IMonitorHost
    {
        MonitorInfo GetMonitorInfo();
    }
}
