using System.Xml.Schema;
using System.Xml.Serialization;
using Obnevio.Serialization;

namespace Obnevio.Collections
{
    /// <summary>
    /// Selects the behavior that will be executed when an attempt is made to add a key to which is already a member.
    /// </summary>
    public enum DuplicateKeyResolution
    {
        /// <summary>
        /// Specifies that an exception will be thrown when an attempt is made to add a duplicate key.
        /// </summary>
        ThrowException = 0,
        /// <summary>
        /// Specifies that additional duplicate keys will be ignored.
        /// </summary>
        IgnoreValue = 1,
        /// <summary>
        /// Specifies that the value of the key will be overwritten.
        /// </summary>
        OverwriteValue = 2
    }

    /// <summary>
    /// Specifies the node color as used in a Red-Black tree.
    /// </summary>
    public enum NodeColor
    {
        /// <summary>
        /// Used to specify that there is currently no node in the tree for this InOrderIndex
        /// </summary>
        White = 0,
        /// <summary>
        /// Indicates a black node
        /// </summary>
        Black = 1,
        /// <summary>
        /// Used to specify the last node in a branch that is the proper color to be added here.
        /// </summary>
        Blue = 2,
        /// <summary>
        /// Indicates a red node
        /// </summary>
        Red = 3,
        /// <summary>
        /// Used to specify the last node in a branch that is the improper color to be added here.
        /// </summary>
        Gray = 4
    }
}
