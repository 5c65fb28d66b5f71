using System;
using System.Data.Common;

namespace Obnevio.RepositoryAccess.Data
{
    /// <summary>
    /// Represents a set of methods for creating instances of the LF abstraction.
    /// </summary>
    public sealed class LfClientFactory : DbProviderFactory, IServiceProvider
    {
        /// <summary>
        /// Specifies an instance of the LfClientFactory class.
        /// </summary>
        public static LfClientFactory Instance = new LfClientFactory();

        /// <summary>
        /// The constructor is private, so Instance is the only factory this class creates.
        /// </summary>
        private LfClientFactory()
        {
        }

        /// <summary>
        /// Returns an instance of the <see cref="LfCommand" /> class.
        /// </summary>
        /// <returns>An instance of the <see cref="LfCommand" /> class.</returns>
        public override DbCommand CreateCommand()
        {
            return new LfCommand();
        }

        /// <summary>
        /// Returns an instance of the <see cref="LfConnection" /> class.
        /// </summary>
        /// <returns>An instance of the <see cref="LfConnection" /> class.</returns>
        public override DbConnection CreateConnection()
        {
            return new LfConnection();
        }

        /// <summary>
        /// Returns an instance of the <see cref="LfConnectionStringBuilder" /> class.
        /// </summary>
        /// <returns>A new instance of the <see cref="LfConnectionStringBuilder" /> class.</returns>
        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new LfConnectionStringBuilder();
        }

        /// <summary>
        /// This is implemented explicitly, so the method is reached only through IServiceProvider.
        /// It answers only a request for this factory's own type and returns null for any other
        /// type.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(LfClientFactory))
                return Instance;
            return null;
        }
    }
}
