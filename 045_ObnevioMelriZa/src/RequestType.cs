namespace Obnevio.MelriZa
{
    /// <summary>
    /// The WOPI operations, named after their endpoint (file or container) and the operation.
    /// </summary>
    public enum RequestType
    {
        None,

        File_CheckFileInfo,
        File_GetFile,
        File_PutFile,
        File_Lock,
        File_UnlockAndRelock,
        File_GetLock,
        File_Unlock,
        File_RefreshLock,
        File_PutRelativeFile,
        File_RenameFile,
        File_DeleteFile,
        File_PutUserInfo,
        File_EnumerateAncestors,

        Container_CheckContainerInfo,
        Container_CreateChildContainer,
        Container_CreateChildFile,
        Container_DeleteContainer,
        Container_RenameContainer,
        Container_EnumerateChildren,
        Container_EnumerateAncestors,
    }
}
