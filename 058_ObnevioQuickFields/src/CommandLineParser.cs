using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Obnevio.QuickFields
{
    public class CommandLineParser
    {
        #region Fields & Constants

        public const string CultureInfoFlag = "ci";
        public const string RightToLeftFlag = "rtl";
        public const string ScheduledStoringFlag = "s";
        public const string UnattendedProcessingFlag = "u";
        public const string OutputFileFlag = "o";
        public const string ResultFileFlag = "os";
        public const string ErrorFileFlag = "errorFile";
        public const string SummaryFileFlag = "summaryFile";
        public const string EncryptedPasswordFlag = "e";
        public const string CustomHelpFlag = "ch";
        public const string CheckLicenseFlag = "lic";
        public const string DeactivateLicense ="deactivate";
        public const string AgentActivate ="agentActivate";
        public const string DebugTools ="debugTools";
        public const string AgentValidate ="av";
        public const string AgentValidateLog = "avl";
        public const string DataDirFlag = "data";

        private CommandLineArgs currentArgs;

        #endregion

        #region Public Methods

        public virtual CommandLineArgs ParseCommandLine()
        {
            currentArgs = new CommandLineArgs(); // set values to default
            InitializeDefaultArgs();

            string[] allParams = Environment.GetCommandLineArgs();
            string quickFieldsExePath = Assembly.GetEntryAssembly().Location;
            for (int paramIndex = 0; paramIndex < allParams.Length; )
            {
                string currentParam = allParams[paramIndex];
                bool isFlagged = IsParamFlagged(currentParam);
                if (isFlagged && currentParam.Length > 1) //strip flag before processing
                {
                    currentParam = currentParam.Substring(1);
                }
                else if (currentParam == quickFieldsExePath ||
                    Path.GetExtension(currentParam) == ".exe") //skip over exe path, and not a session file either
                {
                    Debug.Assert(paramIndex == 0,
                                 "Command line contains an exe file not as the 1st option which might cause problem.");
                    ++paramIndex;
                    continue;
                }

                int nextParam = ParseCommand(currentParam, isFlagged, allParams, paramIndex);
                paramIndex = (nextParam > paramIndex) ? nextParam : paramIndex + 1;
            }

            ValidateArgs();

            return currentArgs;
        }

        #endregion

        #region Protected Methods

        protected virtual void ValidateArgs()
        {
            // no session specified with -s
            if ((currentArgs.UnattendedProcessing || currentArgs.ScheduledStoring) &&
                string.IsNullOrEmpty(currentArgs.SessionToOpen))
            {
                currentArgs.UsageError |= CommandLineUsageError.NoSessionSpecified;
            }

            // Check if session file doesn't exist
            if (!string.IsNullOrEmpty(currentArgs.SessionToOpen) && !File.Exists(currentArgs.SessionToOpen))
            {
                currentArgs.UsageError |= CommandLineUsageError.SessionFileNotFound;
            }
        }

        /// <summary>
        /// Takes a single command line paramater and parses it, possibly looking at the next command line param as well
        /// </summary>
        /// <param name="currentParam">command line param to parse</param>
        /// <param name="isFlagged">whether this command line param was flagged</param>
        /// <param name="allParams">entire list of command line params for looking ahead to the next param if necessary</param>
        /// <param name="currentParamIndex">index of this command line param</param>
        /// <returns>index of the next command line param to parse or greater than or equal to allParams.Length to end parsing</returns>
        protected virtual int ParseCommand(string currentParam, bool isFlagged, string[] allParams, int currentParamIndex)
        {
            if (isFlagged)
            {
                if (currentParam == CommandLineParser.CultureInfoFlag)
                {
                    if (currentParamIndex + 1 >= allParams.Length)
                    {
                        currentArgs.UsageError |= CommandLineUsageError.MissingCultureString;
                        ++currentParamIndex;
                    }
                    else
                    {
                        string cultureInfo = allParams[currentParamIndex+1];
                        if (IsParamFlagged(cultureInfo))
                        {
                            currentArgs.UsageError |= CommandLineUsageError.MissingCultureString;
                            ++currentParamIndex;
                        }
                        else
                        {
                            if (!IsValidCultureString(cultureInfo))
                            {
                                currentArgs.UsageError |= CommandLineUsageError.InvalidCultureString;
                            }
                            currentArgs.CultureInfo = cultureInfo;
                            currentParamIndex += 2;
                        }
                    }
                }
                else if (currentParam == CommandLineParser.DeactivateLicense)
                {
                    currentArgs.DeactivateLicense = true;
                }
                else if (currentParam == CommandLineParser.AgentActivate)
                {
                    currentArgs.AgentActivate = true;
                }
                else if (currentParam == CommandLineParser.DebugTools)
                {
                    currentArgs.ShowDebugTools = true;
                }
                else if (currentParam == CommandLineParser.AgentValidate)
                {
                    currentArgs.AgentSessionValidate = true;
                }
                else if (currentParam == CommandLineParser.AgentValidateLog)
                {
                    if (currentParamIndex == allParams.Length - 1 || IsParamFlagged(allParams[currentParamIndex + 1]))
                    {
                        // the filename is missing
                        ++currentParamIndex;
                    }
                    else
                    {
                        currentArgs.AgentSessionValidateLog = allParams[currentParamIndex + 1];
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == CommandLineParser.CustomHelpFlag)
                {
                    if (currentParamIndex+1 >= allParams.Length)
                    {
                        currentArgs.UsageError |= CommandLineUsageError.MissingCustomHelpPath;
                        ++currentParamIndex;
                    }
                    else
                    {
                        string customHelpUrl = allParams[currentParamIndex + 1];
                        if (IsParamFlagged(customHelpUrl))
                        {
                            currentArgs.UsageError |= CommandLineUsageError.MissingCustomHelpPath;
                            ++currentParamIndex;
                        }
                        else
                        {
                            currentArgs.CustomHelpUrl = customHelpUrl;
                            currentParamIndex += 2;
                        }
                    }
                }
                else if (currentParam == CommandLineParser.RightToLeftFlag)
                {
                    currentArgs.RightToLeft = true; // assume yes
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex+1]) ||
                        IsSessionFileParam(allParams, currentParamIndex + 1))
                    {
                        // assume yes
                        ++currentParamIndex;
                    }
                    else
                    {
                        // check next param for yes or no
                        string option = allParams[currentParamIndex + 1];
                        currentArgs.RightToLeft = GetFlagParamValue(option);
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == ScheduledStoringFlag)
                {
                    currentArgs.ScheduledStoring = true;
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]) ||
                        IsSessionFileParam(allParams, currentParamIndex + 1))
                    {
                        ++currentParamIndex; // no session file password
                    }
                    else
                    {
                        currentArgs.SessionPassword = new SecureString(allParams[currentParamIndex + 1]);
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == EncryptedPasswordFlag)
                {
                    currentArgs.PasswordIsEncrypted = true;
                }
                else if (currentParam == CheckLicenseFlag)
                {
                }
                else if (currentParam == UnattendedProcessingFlag)
                {
                    currentArgs.UnattendedProcessing = true;
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]) ||
                        IsSessionFileParam(allParams, currentParamIndex + 1))
                    {
                        ++currentParamIndex; // no session file password
                    }
                    else
                    {
                        currentArgs.SessionPassword = new SecureString(allParams[currentParamIndex + 1]);
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == OutputFileFlag)
                {
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]))
                    {
                        // the filename is missing
                        ++currentParamIndex;
                    }
                    else
                    {
                        currentArgs.OutputFile = allParams[currentParamIndex + 1];
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == ErrorFileFlag)
                {
                    // the filename is missing
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]))
                    {
                        ++currentParamIndex;
                    }
                    else
                    {
                        currentArgs.ErrorFile = allParams[currentParamIndex + 1];
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == SummaryFileFlag)
                {
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]))
                    {
                        // the filename is missing
                        ++currentParamIndex;
                    }
                    else
                    {
                        currentArgs.SummaryFile = allParams[currentParamIndex + 1];
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == ResultFileFlag)
                {
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]))
                    {
                        // the filename is missing
                        ++currentParamIndex;
                    }
                    else
                    {
                        currentArgs.ResultFile = allParams[currentParamIndex + 1];
                        currentParamIndex += 2;
                    }
                }
                else if (currentParam == DataDirFlag)
                {
                    if (currentParamIndex == allParams.Length - 1 ||
                        IsParamFlagged(allParams[currentParamIndex + 1]))
                    {
                        // the directory param is missing
                        ++currentParamIndex;
                    }
                    else
                    {
                        currentArgs.DataDirectory = allParams[currentParamIndex + 1];
                        currentParamIndex += 2;
                    }
                }
            }
            else if (currentParamIndex == allParams.Length - 1)
            {
                try
                {
                    Uri uri;
                    if (!String.IsNullOrEmpty(currentParam) && Uri.TryCreate(currentParam, UriKind.RelativeOrAbsolute, out uri) &&
                        uri.Scheme == "lfqf")
                    {
                        currentArgs.SessionToOpen = QFUtilManager.RunSessionMaker(uri);
                    }
                    else
                    {
                        currentArgs.SessionToOpen = currentParam;
                    }
                }
                catch (Exception error)
                {
                    Trace.TraceWarning("ParseCommand exception: " + error.Message);
                    currentArgs.SessionToOpen = currentParam;
                }
                ++currentParamIndex; // assuming no other command line options are supported or used after the session file name
            }
            else
            {
                ++currentParamIndex;
            }

            return currentParamIndex; // assume the next param can't use this param and that the command was parsed since it's unrecognized
        }

        protected virtual void InitializeDefaultArgs()
        {
            currentArgs.ScheduledStoring = false;
            currentArgs.UnattendedProcessing = false;
            currentArgs.RightToLeft = null;
            currentArgs.SessionPassword = null;
            currentArgs.PasswordIsEncrypted = false;
            currentArgs.SessionToOpen = null;
            currentArgs.CultureInfo = string.Empty;
            currentArgs.UsageError = CommandLineUsageError.None;
        }

        /// <summary>
        /// Returns the bool value of a yes or no option given after a command line flag, such as -rtl no
        /// true if the first character was one of yYtT1, false otherwise
        /// </summary>
        protected virtual bool GetFlagParamValue(string optionParam)
        {
            if (optionParam.Length == 0)
            {
                return true;
            }

            char firstChar = optionParam.ToLowerInvariant()[0];
            return firstChar == 'y' || firstChar == '1' || firstChar == 't';
        }

        protected virtual bool IsSessionFileParam(string[] args, int indexToCheck)
        {
            return (args.Length-1 == indexToCheck) && File.Exists(args[args.Length-1]); //checks if the passed arg is a session file
        }

        protected virtual bool IsValidCultureString(string cultureInfo)
        {
            //Check valid culture info
            try
            {
                // Attempt to create a new CultureInfo object since a bad culture string will throw an exception
                new System.Globalization.CultureInfo(cultureInfo); 
                return true;
            }
            catch (Exception error)
            {
                // Warn user if the culture string is bad.
                error.Data["UsageException"] = true;
                BaseProject.ShowErrorMessage(error, true);
                return false;
            }
        }

        protected virtual bool IsParamFlagged(string param)
        {
            // '/' flags only where '/' is not the directory separator that starts absolute paths
            return !string.IsNullOrEmpty(param) && (param.StartsWith("-") || (param.StartsWith("/") && Path.DirectorySeparatorChar != '/'));
        }
        #endregion
    }
}
