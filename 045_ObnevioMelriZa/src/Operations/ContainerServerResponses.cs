using System.Collections.Generic;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// The repository server's answer to CheckContainerInfo (JSON, matched by name).
    /// </summary>
    internal class ContainerServerResponse
    {
        public string Name { get; set; }
        public bool UserCanCreateChildContainer { get; set; }
        public bool UserCanCreateChildFile { get; set; }
        public bool UserCanDelete { get; set; }
        public bool UserCanRename { get; set; }
    }

    /// <summary>
    /// The answer to CreateChildContainer: the new container's name and URL, and its info.
    /// </summary>
    internal class CreateContainerServerResponse
    {
        public UrlNameFileInfoServerResponse ContainerPointer { get; set; }
        public ContainerServerResponse ContainerInfo { get; set; }
    }

    /// <summary>
    /// The answer to EnumerateChildren: the files and the sub-containers of a container.
    /// </summary>
    internal class ContainerChildrenResponse
    {
        public List<UrlNameFileInfoServerResponse> Children { get; set; }
        public List<UrlNameFileInfoServerResponse> ChildContainers { get; set; }
    }
}
