namespace Obnevio.OfficePlugin.Operation.Menu
{
    /// <summary>
    /// Values are fixed integers; keep existing numbers stable when adding members.
    /// </summary>
    public enum OfficeCmdCtrlType
    {
        StandardBar = 0,

        // Speical for my document.
        File = 1,

        // Word/File
        Save = 2,
        /// <summary>
        /// Save, SaveAs and SaveWebpage are grouped as Word File commands.
        /// </summary>
        SaveAs = 3,
        SaveWebpage = 4,

        // Word/Misc
        Properties = 5,
    }
}
