namespace Obnevio.QuickFields.Wizards
{
    /// <summary>
    /// The path a create wizard takes: Standard asks for the essentials only, Full adds the
    /// sample images and the engine setup.
    /// </summary>
    public enum CreateWizardType
    {
        Standard,
        Full
    }
}
