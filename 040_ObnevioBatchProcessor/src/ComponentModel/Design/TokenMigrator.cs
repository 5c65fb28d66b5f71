namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Brings token text of an older form to the current "%(Name)" form. No older form is known to
    /// this version of the code, so text passes as it is.
    /// </summary>
    public static class TokenMigrator
    {
        public static string MigrateString(string text)
        {
            return text;
        }
    }
}
