/*
 * Holds one post-processing choice, a move or delete action plus an optional tag, and turns it
 * into display text. ToString gives the None text when there is no action and no tag. With Delete,
 * the tag is never shown. A move and a tag are joined with ". ".
 */
using System;
using System.Text;

namespace Obnevio.QuickFields.Processes.Proxies
{
    // a wrapper class for postprocessing actions,
    // allows precise formatting of the actions for display in the UI.
    public class PostProcessingAction
    {
        #region constructors

        public PostProcessingAction()
        {
        }

        #endregion

        #region public properties

        public PostProcessMoveAction MoveAction { get; set; }

        public string MoveToPath { get; set; }

        public bool AssignTag { get; set; }

        public string Tag { get; set; }
        #endregion

        #region object overrides
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Example: Move with a path and AssignTag true gives the MoveTo text, then ". ", then
            // the AssignTag text; Delete with AssignTag true gives only the Delete text.
            if (MoveAction == PostProcessMoveAction.None && AssignTag == false)
            {
                sb.Append(Resources.None);
            }
            else
            {
                if (MoveAction == PostProcessMoveAction.Move)
                {
                    sb.Append(String.Format(Resources.MoveTo, this.MoveToPath));
                    if (AssignTag)
                    {
                        sb.Append(". ");
                    }
                }
                else if (MoveAction == PostProcessMoveAction.Delete)
                {
                    sb.Append(Resources.Delete);
                }

                if (MoveAction != PostProcessMoveAction.Delete)
                {
                    if (AssignTag)
                    {
                        sb.Append(
                            String.Format(Resources.AssignTag, this.Tag)
                             );
                    }
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
