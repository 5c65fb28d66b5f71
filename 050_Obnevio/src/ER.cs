/*
 * Builds exception objects whose messages come from numbered error codes. On first use, a single
 * lazily created instance fills a dictionary that maps each code constant to a message template
 * from the Errors resources. Each New* factory picks an exception type and an ErrorType number. It
 * then calls FormatErrorMessage, which looks up the template, fills it with any arguments and
 * falls back to the DefaultError text for unmapped codes. AppendErrorCode then wraps the message
 * in ErrorFormatString together with the type number, the assembly code and the four-digit code.
 * The factories only return the exception, so the caller must throw it.
 */
using System;
using System.Diagnostics;

using System.Collections.Generic;

namespace Obnevio
{
    /// <summary>
    /// Contains method to construct and throw error exceptions
    /// </summary>
    internal sealed class ER
    {
        /// <summary>
        /// Passed to every message as format argument {2}, alongside the type number and the padded
        /// error code.
        /// </summary>
        private const string assemblyCode = "P";

        /// <summary>
        /// Stays null until the Instance property is first read; every lookup then shares this one
        /// object and its dictionary.
        /// </summary>
        private static ER instance;

        #region Error Constants
        /// <summary>
        /// The integer value of the chosen member goes into the message as format argument {1}. It
        /// is separate from the numeric error code, so InvalidOperation (1) and code 0009 together
        /// describe one failure.
        /// </summary>
        internal enum ErrorType
        {
            Generic = 0,
            InvalidOperation = 1,
            Windows = 2,
            ObjectDisposed = 3,
            IndexOutOfRange = 4,
            KeyNotFound = 5,
            Argument = 6,
            NotImplemented = 7,
            NotSupported = 8,
        }

        /// <summary>
        /// The leading zeros have no effect on the value in C#, so 0100 is simply one hundred;
        /// AppendErrorCode pads with "D4" to show it as 0100 again. Values must stay unique across
        /// all constants, because ConstructErrorMapping uses them as dictionary keys.
        /// </summary>
        internal const int DefaultError = 0000;
        internal const int NotSupported = 0001;
        internal const int NotImplemented = 0002;
        internal const int ArgumentNull = 0003;
        internal const int ArgumentOutOfRangeDefault = 0004;
        internal const int KeyNotFound = 0005;
        internal const int IndexOutOfRange = 0006;
        internal const int ObjectDisposed = 0007;
        internal const int GenericInvalidOperation = 0008;
        internal const int GenericInvalidOperationWithInfo = 0009;
        internal const int Windows32Exception = 0010;

        internal const int ScrollbarManager_FailedToScroll = 0100;

        internal const int ButtonListBox_UniqueKeyRequired = 0101;

        internal const int LinkedControl_TextExtendsTooFar = 0102;
        internal const int LinkedControl_SubstringNotFound = 0103;
        internal const int LinkedControl_NewLine = 0104;
        internal const int LinkedControl_Contains = 0105;

        internal const int EditControl_TypeMustImplement = 0106;
        internal const int EditControl_TypeMustHavePublicDefaultConstructor = 0107;
        internal const int EditControl_MustDeriveFromControl = 0108;
        internal const int EditControl_NotInitialized = 0109;
        
        internal const int EditControl_HeaderFooterImpl = 0110;

        internal const int ResourceManager_ResolveString = 0111;

        internal const int OptionsDialog_ShowError = 0112;
        
        internal const int LfToolbar_ToolbarUpdateError = 0200;

        internal const int OptionsDialog_FailedtoLoad = 0201;
        internal const int OptionsDialog_Failed = 0202;

        internal const int Toolbox_RemoveFailed = 0203;
        internal const int Toolbox_LoadingDefault = 0204;
        internal const int Toolbox_LoadingItem = 0205;
        internal const int Toolbox_LoadFailed = 0206;
        internal const int Toolbox_LoadFailedMore = 0207;
        internal const int Toolbox_RefreshFailed = 0208;
        internal const int Toolbox_CleanupFailed = 0209;
        internal const int Toolbox_RemoveDefaultItem = 0210;
        internal const int Toolbox_PasteItem = 0211;
        internal const int Toolbox_ConstructingContextMenu = 0212;
        internal const int Toolbox_ConstructingHotKeys = 0213;
        internal const int Toolbox_AssemblyLoadFailed = 0214;
        internal const int Toolbox_TypesLoadFailed = 0215;
        internal const int Toolbox_TypeLoadFailed = 0216;

        internal const int Wizard_PageNotFound = 0220;

        internal const int Undo_Error = 0230;
        
        internal const int Command_AlreadyAssigned = 0240;
        
        internal const int PropertyAlreadyInitialized = 0250;
        /// <summary>
        /// InvalidDateType, PropertyAlreadyInitialized and Windows32Exception are not added in
        /// ConstructErrorMapping. A lookup of 251 therefore gets the DefaultError text, while the
        /// appended code still reads 0251.
        /// </summary>
        internal const int InvalidDateType = 0251;

        internal const int DuplicateTaskWarning = 0260;
        internal const int UnsupportedPriorityLevel = 0261;
        internal const int TaskDataNotSerializable = 0262;

        internal const int NoPropertyPages = 0263;
        internal const int PropertySheetFailed = 0264;

        internal const int FailedToPrint = 0301;
        internal const int FailedToPrintPreview = 0302;
        internal const int FailedToGeneratePrintDocument = 0303;
        internal const int FailedToShowPageSetup = 0304;
        internal const int FailedToUsePageSettings = 0305;
        internal const int FailedToSetPrintMargins = 0306;


        internal const int PropertyEditPanelFactory_EditControlUnresolvedType = 0401;
        internal const int PropertyEditPanelFactory_EditControl = 0402;
        internal const int PropertyEditPanelFactory_TypeConverterUnresolvedType = 0403;
        internal const int PropertyEditPanelFactory_TypeConverter = 0404;
        internal const int PropertyEditPanelFactory_UITypeEditorUnresolvedType = 0405;
        internal const int PropertyEditPanelFactory_UITypeEditor = 0406;
        internal const int PropertyEditPanelFactory_TypeConverterException = 0407;
        #endregion

        /// <summary>
        /// Private, so the only instance is the one Instance creates; building it fills the whole
        /// code-to-template map at once.
        /// </summary>
        private ER()
        {
            errorMapping = new Dictionary<int, string>();
            ConstructErrorMapping();
        }

        /// <summary>
        /// Created on first access; later calls return the same object without rebuilding the map.
        /// </summary>
        private static ER Instance { get { if (instance == null) { instance = new ER(); } return instance; } }

        private static IDictionary<int, string> ErrorMapping { get { return Instance.errorMapping; } }
        /// <summary>
        /// Keys are the code constants and values are the unformatted message templates; after
        /// construction it is only read, through ErrorMapping.
        /// </summary>
        private Dictionary<int, string> errorMapping = new Dictionary<int, string>();

        /// <summary>
        /// Read from the Errors resources on every call. Its placeholders receive, in order, the
        /// message, the type number, assemblyCode and the four-digit code.
        /// </summary>
        private static string ErrorFormatString { get { return Errors.ErrorFormatString; } }

        private static string NullToString { get { return Errors.Null; } }

        /// <summary>
        /// Used when no arguments are supplied, so the template is returned as stored; any
        /// placeholders it contains stay unfilled.
        /// </summary>
        private static string FormatErrorMessage(int type, int errorCode)
        {
            String errorMessageString = String.Empty;
            // An unknown code does not throw here. It falls back to the DefaultError template, so
            // the caller still gets an exception carrying its own number.
            if (ErrorMapping.ContainsKey(errorCode))
                errorMessageString = ErrorMapping[errorCode];
            else
                errorMessageString = ErrorMapping[DefaultError];

            return AppendErrorCode(errorMessageString, type, errorCode);
        }

        /// <summary>
        /// Fills the template's placeholders with args through String.Format. Too few arguments for
        /// the template's placeholders makes String.Format throw a FormatException.
        /// </summary>
        private static string FormatErrorMessage(int type, int errorCode, params object[] args)
        {
            String errorMessageString = String.Empty;
            // The fallback branch below ignores args, because the DefaultError text is not
            // formatted with them.
            if (ErrorMapping.ContainsKey(errorCode))
                errorMessageString = String.Format(ErrorMapping[errorCode], args);
            else
                errorMessageString = ErrorMapping[DefaultError];

            return AppendErrorCode(errorMessageString, type, errorCode);
        }

        private static string AppendErrorCode(string message, int type, int errorCode)
        {
            // Example: NewException(0008) gives type 0 and code 8. The ErrorFormatString then
            // receives the message, 0, "P" and "0008", because "D4" pads 8 to four digits.
            return String.Format(ErrorFormatString, message, type, assemblyCode, errorCode.ToString("D4"));
        }

        #region New Exception Methods
        /// <summary>
        /// Reports where the call came from instead of a specific code. StackTrace(true) captures
        /// file data, and frame 0 is this method, so frame 1 is its caller. That caller's type
        /// name, method name and line number fill the GenericInvalidOperationWithInfo template.
        /// GetFileLineNumber gives 0 when no symbol file is available.
        /// </summary>
        internal static Exception NewInvalidOperationException()
        {
            try
            {
                StackTrace st = new StackTrace(true);
                if (st.FrameCount > 1)
                {
                    StackFrame sf = st.GetFrame(1);
                    System.Reflection.MethodBase m = sf.GetMethod();
                    int fileLineNumber = sf.GetFileLineNumber();

                    return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                        GenericInvalidOperationWithInfo, m.ReflectedType.Name, m.Name, fileLineNumber));
                }
            }
            catch { }
            // Reached when there is no caller frame or the frame lookup failed; the
            // GenericInvalidOperation template is used without arguments.
            return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                GenericInvalidOperation));
        }

        internal static Exception NewInvalidOperationException(int errorCode)
        {
            // Overload resolution picks the version taking an inner exception, since Exception and
            // object[] match null better than object. Both inner and args are therefore null, and
            // the template is used unformatted.
            return NewInvalidOperationException(errorCode, null, null);
        }

        internal static Exception NewInvalidOperationException(int errorCode, params object[] args)
        {
            // A null args array takes the unformatted path, because String.Format would reject a
            // null argument array.
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                    errorCode));
            }
            else
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                    errorCode, args));
            }
        }

        /// <summary>
        /// Same as the overload above, but the resulting exception keeps inner as its
        /// InnerException, so the original failure stays reachable.
        /// </summary>
        internal static Exception NewInvalidOperationException(int errorCode, Exception inner, params object[] args)
        {
            if (args == null)
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                    errorCode), inner);
            }
            else
            {
                return new InvalidOperationException(FormatErrorMessage((int)ErrorType.InvalidOperation,
                    errorCode, args), inner);
            }
        }

        /// <summary>
        /// Generic exceptions use ErrorType.Generic (0); whether the template is formatted depends
        /// only on which overload the caller picks.
        /// </summary>
        internal static Exception NewException(int errorCode)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode));
        }

        internal static Exception NewException(int errorCode, Exception innerException)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode), innerException);
        }

        internal static Exception NewException(int errorCode, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args));
        }
        internal static Exception NewException(int errorCode, Exception innerException, params object[] args)
        {
            return new Exception(FormatErrorMessage((int)ErrorType.Generic, errorCode, args),
                innerException);
        }

        /// <summary>
        /// objectName is passed both to the ObjectDisposedException itself and into the
        /// ObjectDisposed template.
        /// </summary>
        internal static Exception NewObjectDisposedException(string objectName)
        {
            return new ObjectDisposedException(objectName, FormatErrorMessage((int)ErrorType.ObjectDisposed,
                ObjectDisposed, objectName));
        }

        internal static Exception NewIndexOutOfRangeException(object index)
        {
            // A null index is replaced with the Errors.Null text, so the message shows that
            // placeholder instead of an empty argument.
            if (index == null) { index = NullToString; }

            return new IndexOutOfRangeException(FormatErrorMessage((int)ErrorType.IndexOutOfRange,
                IndexOutOfRange, index));
        }

        internal static Exception NewKeyNotFoundException(object key)
        {
            // Same null substitution as for indexes, applied to the missing key.
            if (key == null) { key = NullToString; }

            return new KeyNotFoundException(FormatErrorMessage((int)ErrorType.KeyNotFound,
                KeyNotFound, key));
        }

        /// <summary>
        /// param becomes the ArgumentException parameter name; it is not placed in the message
        /// unless the caller passes it in args.
        /// </summary>
        internal static Exception NewArgumentException(string param, int error)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, error), param);
        }

        internal static Exception NewArgumentException(string param, int error, params object[] args)
        {
            return new ArgumentException(FormatErrorMessage((int)ErrorType.Argument, error, args), param);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg)
        {
            // The cast picks the overload with a string rangeMessage rather than the one taking a
            // value object; a null message then selects the default text.
            return NewArgumentOutOfRangeException(arg, (string)null);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, string rangeMessage)
        {
            // A null or empty rangeMessage builds the ArgumentOutOfRangeDefault template with the
            // argument name. Any other text is used exactly as given, with no code appended.
            if (String.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, FormatErrorMessage((int)ErrorType.Argument,
                    ArgumentOutOfRangeDefault, arg));
            }
            else
            {
                return new ArgumentOutOfRangeException(arg, rangeMessage);
            }
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, object value)
        {
            // Forwards a null rangeMessage, so the default coded message is used while value is
            // still attached to the exception.
            return NewArgumentOutOfRangeException(arg, value, null);
        }

        internal static Exception NewArgumentOutOfRangeException(string arg, object value, string rangeMessage)
        {
            // Same choice as the overload without a value: only an empty message gets the coded
            // default. value goes to ArgumentOutOfRangeException's ActualValue in both branches.
            if (String.IsNullOrEmpty(rangeMessage))
            {
                return new ArgumentOutOfRangeException(arg, value, FormatErrorMessage((int)ErrorType.Argument,
                    ArgumentOutOfRangeDefault, arg));
            }
            else
            {
                return new ArgumentOutOfRangeException(arg, value, rangeMessage);
            }
        }

        internal static Exception NewArgumentNullException(string param)
        {
            return new ArgumentNullException(FormatErrorMessage((int)ErrorType.Argument, ArgumentNull, param));
        }

        /// <summary>
        /// Takes no arguments, so the NotSupported template must not rely on placeholders.
        /// </summary>
        internal static Exception NewNotSupportedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotSupported, NotSupported));
        }

        internal static Exception NewNotImplementedException()
        {
            return new NotSupportedException(FormatErrorMessage((int)ErrorType.NotImplemented, NotImplemented));
        }

        internal static Exception NewWin32Exception(int error)
        {
            // This first exception is built only to read the system message for the Win32 error
            // number.
            var exception = new System.ComponentModel.Win32Exception(error);
            // Keeps the same native error number and appends ErrorType.Windows (2) and code 0010
            // to the system text. Windows32Exception has no entry in the map, because the message
            // comes from the system rather than a template.
            return new System.ComponentModel.Win32Exception(error, AppendErrorCode(exception.Message, (int)ErrorType.Windows, Windows32Exception));
        }
        #endregion New Exception Methods


        /// <summary>
        /// Runs once, from the constructor. Dictionary.Add throws on a repeated key, so two
        /// constants sharing a value would make the first Instance access fail. A code left out
        /// here is not an error, since FormatErrorMessage falls back to DefaultError.
        /// </summary>
        private void ConstructErrorMapping()
        {
            // DefaultError must be present, because both FormatErrorMessage overloads index it
            // directly as the fallback for every unknown code.
            errorMapping.Add(DefaultError, Errors.DefaultError);
            errorMapping.Add(NotSupported, Errors.NotSupported);
            errorMapping.Add(NotImplemented, Errors.NotImplemented);
            errorMapping.Add(ArgumentNull, Errors.ArgumentNull);
            errorMapping.Add(ArgumentOutOfRangeDefault, Errors.ArgumentOutOfRangeDefault);
            errorMapping.Add(KeyNotFound, Errors.KeyNotFound);
            errorMapping.Add(IndexOutOfRange, Errors.IndexOutOfRange);
            errorMapping.Add(ObjectDisposed, Errors.ObjectDisposed);
            errorMapping.Add(GenericInvalidOperation, Errors.GenericinvalidOperation);
            errorMapping.Add(GenericInvalidOperationWithInfo, Errors.GenericInvalidOperationWithInfo);

            errorMapping.Add(LfToolbar_ToolbarUpdateError, Errors.LfToolbar_ToolbarUpdateError);

            errorMapping.Add(ScrollbarManager_FailedToScroll, Errors.ScrollbarManager_FailedToScroll);

            errorMapping.Add(LinkedControl_TextExtendsTooFar, Errors.LinkedRichTextBox_TextExtendsTooFar);
            errorMapping.Add(LinkedControl_SubstringNotFound, Errors.LinkedRichTextBox_SubstringNotFound);
            errorMapping.Add(LinkedControl_NewLine, Errors.LinkedControl_NewLine);
            errorMapping.Add(LinkedControl_Contains, Errors.LinkedControl_Contains);

            errorMapping.Add(EditControl_TypeMustImplement, Errors.EditControl_TypeMustImplement);
            errorMapping.Add(EditControl_TypeMustHavePublicDefaultConstructor, Errors.EditControl_TypeMustHavePublicDefaultConstructor);
            errorMapping.Add(EditControl_MustDeriveFromControl, Errors.EditControl_MustDeriveFromControl);
            errorMapping.Add(EditControl_NotInitialized, Errors.EditControl_NotInitialized);

            errorMapping.Add(ResourceManager_ResolveString, Errors.ResourceManager_ResolveString);

            errorMapping.Add(OptionsDialog_ShowError, Errors.OptionsDialog_ShowError);
            errorMapping.Add(OptionsDialog_FailedtoLoad, Errors.OptionsDialog_FailedtoLoad);
            errorMapping.Add(OptionsDialog_Failed, Errors.OptionsDialog_Failed);

            errorMapping.Add(Toolbox_RemoveFailed, Errors.Toolbox_RemoveFailed);
            errorMapping.Add(Toolbox_LoadingDefault, Errors.Toolbox_LoadingDefault);
            errorMapping.Add(Toolbox_LoadingItem, Errors.Toolbox_LoadingItem);
            errorMapping.Add(Toolbox_LoadFailed, Errors.Toolbox_LoadFailed);
            errorMapping.Add(Toolbox_LoadFailedMore, Errors.Toolbox_LoadFailedMore);
            errorMapping.Add(Toolbox_RefreshFailed, Errors.Toolbox_RefreshFailed);
            errorMapping.Add(Toolbox_CleanupFailed, Errors.Toolbox_CleanupFailed);
            errorMapping.Add(Toolbox_RemoveDefaultItem, Errors.Toolbox_RemoveDefaultItem);
            errorMapping.Add(Toolbox_PasteItem, Errors.Toolbox_PasteItem);
            errorMapping.Add(Toolbox_AssemblyLoadFailed, Errors.Toolbox_AssemblyLoadFailed);
            errorMapping.Add(Toolbox_TypesLoadFailed, Errors.Toolbox_TypesLoadFailed);
            errorMapping.Add(Toolbox_TypeLoadFailed, Errors.Toolbox_TypeLoadFailed);

            errorMapping.Add(Wizard_PageNotFound, Errors.Wizard_PageNotFound);

            errorMapping.Add(Toolbox_ConstructingContextMenu, Errors.Toolbox_ConstructingContextMenu);
            errorMapping.Add(Toolbox_ConstructingHotKeys, Errors.Toolbox_ConstructingHotKeys);

            errorMapping.Add(Undo_Error, Errors.Undo_Error);

            errorMapping.Add(EditControl_HeaderFooterImpl, Errors.EditControl_HeaderFooterImpl);

            errorMapping.Add(Command_AlreadyAssigned, Errors.Commad_AlreadyAssigned);

            errorMapping.Add(DuplicateTaskWarning, Errors.DuplicateTaskWarning);
            errorMapping.Add(UnsupportedPriorityLevel, Errors.UnsupportedPriorityLevel);
            errorMapping.Add(TaskDataNotSerializable, Errors.TaskDataNotSerializable);

            errorMapping.Add(NoPropertyPages, Errors.NoPropertyPages);
            errorMapping.Add(PropertySheetFailed, Errors.PropertySheetFailed);

            errorMapping.Add(FailedToPrint, Errors.FailedToPrint);
            errorMapping.Add(FailedToPrintPreview, Errors.FailedToPrintPreview);
            errorMapping.Add(FailedToGeneratePrintDocument, Errors.FailedToGeneratePrintDocument);
            errorMapping.Add(FailedToShowPageSetup, Errors.FailedToShowPageSetup);
            errorMapping.Add(FailedToUsePageSettings, Errors.FailedToUsePageSettings);
            errorMapping.Add(FailedToSetPrintMargins, Errors.FailedToSetPrintMargins);

            errorMapping.Add(ButtonListBox_UniqueKeyRequired, Errors.ButtonListBox_UniqueKeyRequired);

            errorMapping.Add(PropertyEditPanelFactory_EditControlUnresolvedType, Errors.PropertyEditPanelFactory_EditControlUnresolvedType);
            errorMapping.Add(PropertyEditPanelFactory_EditControl, Errors.PropertyEditPanelFactory_EditControl);
            errorMapping.Add(PropertyEditPanelFactory_TypeConverterUnresolvedType, Errors.PropertyEditPanelFactory_TypeConverterUnresolvedType);
            errorMapping.Add(PropertyEditPanelFactory_TypeConverter, Errors.PropertyEditPanelFactory_TypeConverter);
            errorMapping.Add(PropertyEditPanelFactory_UITypeEditorUnresolvedType, Errors.PropertyEditPanelFactory_UITypeEditorUnresolvedType);
            errorMapping.Add(PropertyEditPanelFactory_UITypeEditor, Errors.PropertyEditPanelFactory_UITypeEditor);
            errorMapping.Add(PropertyEditPanelFactory_TypeConverterException, Errors.PropertyEditPanelFactory_TypeConverterException);
        }
    }
}
