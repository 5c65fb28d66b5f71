namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>Resource item for resource manager.</summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IResourceUIItem
    {
        /// <summary>Gets the resource name string.</summary>
        /// <value>The resource name string.</value>
        Obnevio.ResourceString ResourceName
        {
            // The resource string holding the item's name.
            get;
        }

        /// <summary>Gets the resource description string.</summary>
        /// <value>The resource description string.</value>
        Obnevio.ResourceString ResourceDescription
        {
            get;
        }

        /// <summary>Gets the resource icon image.</summary>
        /// <value>The resource icon image.</value>
        Obnevio.ResourceImage ResourceIcon
        {
            get;
        }

        /// <summary>Attaches the correct assembly guid.</summary>
        /// <value>The correct assembly guid.</value>
        Guid ResourceAssemblyID
        {
            // Write-only; it supplies the assembly guid used to resolve the item's resources.
            set;
        }
    }
}
