/*
 * Looks up repositories in the current session's document manager, and folders within a
 * repository, returning the first match or null; ProcessScannedDocument uses both before creating
 * missing items.
 */
using Res = Obnevio.BatchProcessor.Resources;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class DocumentManagerHelper
    {
        public static Repository FindRepository( string name )
        {

            foreach( IRevisionItem item in BPManager.Instance.CurrentSession.DocumentManager )
            {
                if( item.ItemType == SessionItemType.Repository )
                {
                    // A repository matches when either its name or its key equals the given text,
                    // compared exactly.
                    if( ( item.Name == name || item.Key == name ) )
                        return item as Repository;
                }
            }
            return null;
        }

        public static Folder FindFolder( Repository repository, string name )
        {
            foreach( Folder item in repository )
            {
                if( item.Name == name )
                    return item;
            }
            return null;
        }
    }
}
