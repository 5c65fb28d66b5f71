/*
 * Carries a comment for a new version group, fixed when constructed.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonNewVersionGroupOptions
    {
        public string Comment
        {
            get;
            private set;
        }

        public CommonNewVersionGroupOptions(string comment)
        {
            Comment = comment;
        }
    }
}
