namespace Obnevio.QuickFields
{
    /// <summary>Error codes the session factory raises through ER (codes with no message of their own show the default one).</summary>
    internal enum QFSessionExceptionCodes
    {
        CanNotFindTypeFromConfig = 900,
        CanNotFindWizardTypeFromConfig = 901
    }
}
