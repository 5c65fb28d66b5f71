/*
 * Describes ADO.NET data providers registered on the machine. GetMachineProviders turns each row
 * of the DbProviderFactories factory-class table into a DataProvider, and FindProvider searches
 * those rows by invariant name. A single shared instance, with all of its fields null, stands for
 * a provider that could not be found. Equality and ordering both use only the invariant name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


namespace Obnevio.Project.Data
{
    /// <summary>
    /// DataProvider Class - provides factories with basic information about itself
    /// </summary>
    [Serializable()]
    public class DataProvider : IComparable, IComparable<DataProvider>, IEquatable<DataProvider>, ICloneable
    {
        #region Static Fields
        /// <summary>
        /// Shared sentinel built with the parameterless constructor, so every field is null.
        /// IsNotFoundProvider compares against this exact reference, so a clone of it does not
        /// count as not found.
        /// </summary>
        private static DataProvider providerNotFound = new DataProvider();
        #endregion

        #region Instance Fields
        private string name;
        private string description;
        private string invariantName;
        private string assemblyQualifiedName;
        #endregion

        #region Constructors

        public DataProvider() { }

        /// <summary>
        /// Reads the first four cells by position, in the order name, description, invariant name
        /// and assembly-qualified name.
        /// </summary>
        internal DataProvider(DataRow row)
        {
            name = (string)row[0];
            description = (string)row[1];
            invariantName = (string)row[2];
            assemblyQualifiedName = (string)row[3];
        }

        internal DataProvider(DataProvider provider)
        {
            name = provider.name;
            description = provider.description;
            invariantName = provider.invariantName;
            assemblyQualifiedName = provider.assemblyQualifiedName;
        }
        #endregion

        #region Public Static Properties
        /// <summary>
        /// Data provider that represents a provider that could not be found
        /// </summary>
        public static DataProvider ProviderNotFound { get { return providerNotFound; } }
        #endregion

        #region Public Instance Properties

        /// <summary>
        /// The name of the driver.
        /// </summary>
        public string Name { get { return name; } }
        /// <summary>
        /// A description of the data source provider
        /// </summary>
        public string Description { get { return description; } }
        /// <summary>
        /// Whether an adapter was not found.
        /// </summary>
        public bool IsNotFoundProvider { get { return providerNotFound == this; } }
        #endregion
        #region Internal Properties
        internal string AssemblyQualifiedName { get { return assemblyQualifiedName; } }

        /// <summary>
        /// The invariant will uniqily identify the type of an adapter on a machine
        /// </summary>
        internal string InvariantName { get { return invariantName; } }
        #endregion

        #region Static Methods
        /// <summary>
        /// This is an iterator, so nothing is read until it is enumerated. Each enumeration queries
        /// the factory table again and creates new instances.
        /// </summary>
        public static IEnumerable GetMachineProviders()
        {
            DataTable drivers = DbProviderFactories.GetFactoryClasses();
            foreach (DataRow row in drivers.Rows)
            {
                yield return new DataProvider(row);
            }
        }

        /// <summary>
        /// Linear search using an ordinal, case-sensitive comparison. When nothing matches, it
        /// returns the shared sentinel rather than null.
        /// </summary>
        public static DataProvider FindProvider(string invariantName)
        {
            foreach (DataProvider p in DataProvider.GetMachineProviders())
            {
                if (String.Equals(p.InvariantName, invariantName))
                    return p;
            }
            return DataProvider.providerNotFound;
        }
        #endregion
        #region Instance Methods
        public DataProvider Clone()
        {
            return new DataProvider(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        /// <summary>
        /// An argument that is not a DataProvider throws on the cast.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return CompareTo((DataProvider)obj);
        }
        /// <summary>
        /// Compares other's invariant name against this one's, so sorting with it gives descending
        /// invariant-name order. Other must not be null.
        /// </summary>
        public int CompareTo(DataProvider other)
        {
            return String.Compare(other.invariantName, this.invariantName);
        }

        public bool Equals(DataProvider other)
        {
            return String.Equals(other.invariantName, this.invariantName);
        }

        /// <summary>
        /// Falls back from description to name to invariant name, skipping empty strings. The
        /// not-found sentinel ends at the type name from base ToString.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(description))
                return description;
            if (!string.IsNullOrEmpty(name))
                return name;
            if (!string.IsNullOrEmpty(invariantName))
                return invariantName;
            return base.ToString();
        }
        #endregion
    }
}
