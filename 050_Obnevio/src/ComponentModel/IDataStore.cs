namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Defines methods that allow named data to be stored in an object.
    /// </summary>
    /// <remarks>
    /// Each supported data type implements its own version of <see cref="SetData" /> and <see cref="GetData" />. <see cref="SetData" />
    /// serializes a value into a Base64 string and stores it in the Xml node named for the data. <see cref="GetData" /> tries to locate
    /// the data in Xml and returns null if it can't be located.
    /// </remarks>
    public interface IDataStore : IDisposable
    {
        /// <summary>Gets the name of this data store.</summary>
        string Name { get; }

        /// <summary>Gets or sets a value in the data store.</summary>
        /// <param name="dataId">The name of the data value.</param>
        /// <returns>Data as an <see cref="object" />.</returns>
        object this[string dataId] { get; set; }

        /// <summary>Called by the project to request that it reload all its data.</summary>
        /// <remarks>This method is called when a user pushes a button to refresh the project's data.</remarks>
        void PerformUserRefresh();

        /// <summary>Tests if this object contains named data.</summary>
        /// <param name="dataId">The name of the data value.</param>
        /// <returns>
        /// <b>true</b> if this object knows about the named data; otherwise, <b>false</b>.
        /// </returns>
        bool ContainsData(string dataId);

        /// <summary>Gets data from the object.</summary>
        /// <param name="dataId">The name of the data value.</param>
        /// <returns>Data as an <see cref="object" />. May be <b>null</b> if data is not found.</returns>
        object GetData(string dataId);

        /// <summary>Sets data in the object.</summary>
        /// <param name="dataId">The name of the data value.</param>
        /// <param name="value">A reference to data to store in the object.</param>
        void SetData(string dataId, object value);

        /// <summary>Gets data from the store as a specified type.</summary>
        /// <typeparam name="T">The expected type of the data.</typeparam>
        /// <param name="dataId">The name of the data value.</param>
        /// <returns>Data as the specified type.</returns>
        /// <exception cref="InvalidCastException">
        /// Object does not support the requested type
        /// </exception>
        /// <remarks>
        /// This method will return the value if the <typeparamref name="T" /> is the exact type or
        /// derived from the type.
        /// </remarks>
        T GetData<T>(string dataId);

        /// <summary>Tries to get data from the store as a specified type.</summary>
        /// <typeparam name="T">The expected type of the data.</typeparam>
        /// <param name="dataId">The name of the data value.</param>
        /// <param name="value">Value of data or <b>null</b> if unsuccessful</param>
        /// <returns><b>true</b> if request for the data succeeds; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// This method will successfully get the value if the <typeparamref name="T" /> is the exact type or
        /// derived from the type.
        /// </remarks>
        bool TryGetData<T>(string dataId, out T value);

        /// <summary>Tries to get data as an object.</summary>
        /// <param name="dataId">The name of the data value.</param>
        /// <param name="value">Value of data or <b>null</b> if unsuccessful</param>
        /// <returns><b>true</b> if request for the data succeeds; otherwise, <b>false</b>.</returns>
        bool TryGetData(string dataId, out object value);
    }
}
