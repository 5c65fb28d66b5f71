/*
 * Pairs an external path with a target folder in two public fields.
 */
namespace Obnevio.DocumentServices
{
    class BriefcaseItem
    {
        public string ExternalPath;
        public string TargetFolder;
    }
}
