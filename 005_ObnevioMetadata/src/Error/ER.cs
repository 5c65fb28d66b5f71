namespace Obnevio.Metadata.Error
{
    using System;
    using System.Globalization;
    using Obnevio.Metadata.Properties;

    /// <summary>
    /// Builds the exceptions of the model and token half of the assembly. Each message is the
    /// resource text named after its error code (Error_ plus the code name), followed by the
    /// number of the code.
    /// </summary>
    internal static class ER
    {
        /// <summary>
        /// The error codes of this half of the assembly.
        /// </summary>
        internal enum ErrorCode
        {
            Default = 0,
            NotSupported = 1,
            ArgumentNull = 3,
            GenericInvalidOperation = 8,
            TokenUnclosedToken = 200,
            TokenUnclosedPredicate = 201,
            TokenUnclosedIndex = 202,
            TokenUnclosedRegex = 203,
            TokenUnclosedFormat = 204
        }

        private static string FormatErrorMessage(ErrorCode errorCode, params object[] args)
        {
            // An unknown code falls back to the default text.
            string text = Resources.ResourceManager.GetString("Error_" + errorCode, Resources.Culture)
                ?? Resources.ResourceManager.GetString("Error_" + ErrorCode.Default, Resources.Culture);
            if (args != null && args.Length > 0)
                text = string.Format(CultureInfo.CurrentCulture, text, args);
            return string.Format(CultureInfo.CurrentCulture, Resources.ErrorFormatString, text, ((int)errorCode).ToString("D4", CultureInfo.InvariantCulture));
        }

        internal static Exception NewInvalidOperationException()
        {
            return new InvalidOperationException(FormatErrorMessage(ErrorCode.GenericInvalidOperation));
        }

        internal static Exception NewInvalidOperationException(ErrorCode errorCode, params object[] args)
        {
            return new InvalidOperationException(FormatErrorMessage(errorCode, args));
        }

        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(param, FormatErrorMessage(ErrorCode.ArgumentNull, param));
        }

        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage(ErrorCode.NotSupported));
        }
    }
}
