/*
 * Database adapter whose ADO.NET provider is picked at run time from a DataProvider's
 * assembly-qualified type name. The constructor resolves that type and builds the
 * DbProviderFactory once; CreateConnection and CreateProviderFactory then reuse it, and parameter
 * names become positional "?" markers when the factory is ODBC's. Construction throws
 * InvalidOperationException if the type cannot be resolved or no factory instance can be obtained.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Reflection;
using System.Xml.XPath;
using Obnevio;

namespace Obnevio.Project.Data.Runtime
{
    public sealed class CustomAdapter : DatabaseAdapterBase
    {
        private DataProvider provider;
        private DbProviderFactory factory;

        public CustomAdapter(DataProvider provider)
        {
            this.provider = provider;

            TypeGetter.GetType(this.provider.AssemblyQualifiedName);
            // The factory must exist before any override runs, since they use it without a null
            // check.
            CreateFactory();
        }

        private bool IsOdbcFactory
        {
            get
            {
                return factory is OdbcFactory;
            }
        }

        protected override void InitializeConnectionString()
        {
        }

        protected override IDbConnection CreateConnection()
        {
            // Each call returns a new connection carrying the adapter's current ConnectionString.
            DbConnection conn = factory.CreateConnection();

            conn.ConnectionString = ConnectionString;

            return conn;
        }

        protected override string FormatParameterName(string parameterName)
        {
            // DSNs are problematic. We do not pass the parameter name. They
            // expect the parameters supplied in the same order, with "?" as
            // the placeholder.
            if (IsOdbcFactory)
            {
                return "?";
            }
            else
            {
                return base.FormatParameterName(parameterName);
            }
        }

        protected override DbProviderFactory CreateProviderFactory()
        {
            return factory;
        }

        // This method should be called only from the constructor, that is, we want to
        // create our factory during construction, not upon demand.
        private void CreateFactory()
        {
            Type providerType = TypeGetter.GetType(provider.AssemblyQualifiedName);

            if (providerType == null)
            {
                throw new InvalidOperationException("Data provider not installed.");
            }

            try
            {
                // Looks for a parameterless instance constructor of any visibility.
                ConstructorInfo ci = providerType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

                // With no usable constructor, the factory is taken from a public static Instance
                // member, read as a property first and then as a field.
                if ((ci == null) || ci.IsPrivate)
                {
                    PropertyInfo pi = providerType.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);

                    if ((pi != null) && typeof(DbProviderFactory).IsAssignableFrom(pi.PropertyType))
                    {
                        MethodInfo m = pi.GetGetMethod();

                        if (m != null)
                        {
                            factory = (DbProviderFactory)m.Invoke(null, null);
                        }
                    }

                    // A matching field named Instance, when present, replaces any value already
                    // read from a property.
                    FieldInfo fi = providerType.GetField("Instance", BindingFlags.Static | BindingFlags.Public);

                    if ((fi != null) && typeof(DbProviderFactory).IsAssignableFrom(fi.FieldType))
                    {
                        factory = (DbProviderFactory)fi.GetValue(null);
                    }
                }
            }
            catch
            {
                // Reflection failures are swallowed so the constructor fallback below still runs.
                ; // Continue normal processing
            }

            if (factory == null)
            {
                try
                {
                    // The true flag allows a non-public parameterless constructor; a type that is
                    // not a DbProviderFactory fails the cast and counts as a failed creation.
                    factory = (DbProviderFactory)Activator.CreateInstance(providerType, true);
                }
                catch
                {
                    ; // Continue normal processing
                }
            }

            if (factory == null)
            {
                throw new InvalidOperationException("Can not create data provider.");
            }
        }
    }
}
