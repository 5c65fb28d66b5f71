/*
 * Names the three levels a data-source dialog can browse: host, database or instance.
 */
namespace Obnevio.Project.Data
{
    public enum BrowseType
    {
        Host = 0,
        Database = 1,
        Instance = 2
    }
}
