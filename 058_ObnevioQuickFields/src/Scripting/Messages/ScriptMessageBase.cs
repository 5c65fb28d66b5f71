/*
 * Abstract base for script messages, each with a MessageId and an Execute action. Returning null
 * from InitializeLifetimeService gives remoted instances no lease expiry.
 */
using System;

namespace Obnevio.QuickFields.Scripting.Messages
{
    [Serializable]
    public abstract class ScriptMessageBase : MarshalByRefObject, IScriptMessage
    {
        public abstract string MessageId { get; }

        public abstract void Execute();

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
