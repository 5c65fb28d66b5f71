/*
 * Decides whether a data source's prerequisites are present on the machine.
 * DataSourceInstallCheckByTypeAttribute holds one name string plus an error message, and each
 * DataSourceInstallDesigner subclass reads that string differently: as a key under
 * HKEY_CLASSES_ROOT, as an ODBC driver key, or as a .NET type name.
 * DataSourceDesigner.CheckIfInstalled creates a designer, calls CheckIfInstalled and, only on a
 * false result, GetInstallMessage. The Ole and Odbc designers return null from GetInstallMessage
 * until a check has failed.
 */
using System;
using System.Security;
using Microsoft.Win32;
using System.Text;


namespace Obnevio.Project.Data.Design
{
    public class DataSourceInstallCheckByTypeAttribute : Attribute
    {
        /// <summary>
        /// Empty defaults mean the parameterless constructor never yields a null TypeName or
        /// message.
        /// </summary>
        private string typeString = string.Empty;
        private string errorMessage = string.Empty;

        public DataSourceInstallCheckByTypeAttribute()
        {
        }

        public DataSourceInstallCheckByTypeAttribute(string type, string error)
        {
            this.typeString = type;
            this.errorMessage = error;
        }

        public DataSourceInstallCheckByTypeAttribute(Type type, string error)
        {
            // Routes through the setter so the assembly-qualified name is stored; a null type
            // throws there.
            Type = type;
            this.errorMessage = error;
        }

        public string TypeName
        {
            get
            {
                return typeString;
            }
            set
            {
                typeString = value;
            }
        }

        public Type Type
        {
            get
            {
                // Resolved again on every read rather than cached.
                return TypeGetter.GetType(typeString);
            }
            set
            {
                // Storing the assembly-qualified name lets the getter resolve the type from any
                // assembly.
                typeString = value.AssemblyQualifiedName;
            }
        }

        public string ErrorMessage
        {
            get
            {
                // The stored text is treated as a resource key and localized on each read.
                return GetString(errorMessage);
            }
            set
            {
                errorMessage = value;
            }
        }

        protected virtual string GetString(string value)
        {
            string localized = SR.GetString(value);

            // Falls back to the raw text when SR has no entry, so literal messages also work.
            if (localized != null)
                return localized;

            return value;
        }
    }

    public abstract class DataSourceInstallDesigner
    {
        public abstract bool CheckIfInstalled(Type type);

        public virtual string  GetInstallMessage()
        {
            return string.Empty;
        }
    }

    public class DataSourceOleInstallDesigner : DataSourceInstallDesigner
    {
        string installMessage;

        public override bool CheckIfInstalled(Type type)
        {
            DataSourceInstallCheckByTypeAttribute atts = AttributeHelper.GetAttribute<DataSourceInstallCheckByTypeAttribute>(type);
            // Types without the attribute are treated as installed.
            if (atts == null)
            {
                return true;
            }
            string oleId = atts.TypeName;

            // The name is looked up as a subkey directly under HKEY_CLASSES_ROOT; the key's
            // presence is the whole test.
            RegistryKey machineKey = Registry.ClassesRoot.OpenSubKey(oleId);
            if (machineKey != null)
            {
                // The key is only probed, so it is closed straight away.
                machineKey.Close();
                return true;
            }

            // Kept for the later GetInstallMessage call that follows a false result.
            installMessage = atts.ErrorMessage;
            return false;
        }

        public override string GetInstallMessage()
        {
            return installMessage;
        }
    }

    public class DataSourceOdbcInstallDesigner : DataSourceInstallDesigner
    {
        string installMessage;

        public override bool CheckIfInstalled(Type type)
        {
            DataSourceInstallCheckByTypeAttribute atts = AttributeHelper.GetAttribute<DataSourceInstallCheckByTypeAttribute>(type);
            if (atts == null)
            {
                // As in the other designers, no attribute means nothing to check.
                return true;
            }

            string odbcId = atts.TypeName;

            // The attribute's name must match a driver subkey under ODBCINST.INI in the machine
            // hive.
            string odbcPrefix = @"Software\ODBC\ODBCINST.INI\" + odbcId;

            // On a 64 bit OS, the 32-bit ODBC drivers are located under the HKLM\Software\Wow6432Node
            // this will check to see if we are running a 32bit process.  If we detect a 64bit OS, we will
            // read from a different registry location. 
            if (IntPtr.Size == 4)
            {
                try
                {
                    RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node", false);
                    if (baseKey != null)
                    {
                        odbcPrefix = @"Software\Wow6432Node\ODBC\ODBCINST.INI\" + odbcId;
                        baseKey.Close();
                    }
                }
                catch (Exception)
                {
                    // If it gives an error, we are on 32 bit.  We don't need to do anything here
                }
            }

            // Opened read-only; presence of the driver key alone means the driver is installed.
            RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(odbcPrefix, false);

            if (machineKey != null)
            {
                machineKey.Close();
                return true;
            }

            installMessage = atts.ErrorMessage;
            return false;
        }

        public override string GetInstallMessage()
        {
            return installMessage;
        }

    }

    public class DataSourceTypeInstallDesigner : DataSourceInstallDesigner
    {
        string installMessage;

        public override bool CheckIfInstalled(Type type)
        {
            DataSourceInstallCheckByTypeAttribute atts = AttributeHelper.GetAttribute<DataSourceInstallCheckByTypeAttribute>(type);
            if (atts == null)
            {
                return true;
            }
            // Stored before the check, so GetInstallMessage returns the message even when the type
            // resolves.
            installMessage = atts.ErrorMessage;
            // Installed exactly when TypeGetter can resolve the stored type name.
            return (atts.Type != null);
        }

        public override string GetInstallMessage()
        {
            return installMessage;
        }

    }

}
