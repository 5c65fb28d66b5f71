using System;
using System.Diagnostics;
using System.Reflection;

namespace Obnevio.Metadata
{
   /// <summary>
   /// Represents event arguments for the <see cref="ObnevioMetadataPropertyControllerBase.QueryPropertyReadOnly"/> event.
   /// </summary>
   public class QueryPropertyReadOnlyEventArgs : EventArgs
   {
      /// <summary>
      /// Gets the property that readonly value is being queried.
      /// </summary>
      public PropertyInfo Property { get; private set; }

      /// <summary>
      /// Gets whether this property is readonly.
      /// </summary>
      public bool IsReadOnly { get; private set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="QueryPropertyReadOnlyEventArgs"/> class.
      /// </summary>
      /// <param name="property">The property that readonly value is being queried.</param>
      /// <param name="isReadOnly">Whether this property is readonly.</param>
      [DebuggerStepThrough]
      public QueryPropertyReadOnlyEventArgs(PropertyInfo property,
         bool isReadOnly)
      {
         // Both values are fixed here. The private setters let a handler read whether the property
         // is read-only but not change the answer through these arguments.
         Property = property;
         IsReadOnly = isReadOnly;
      }
   }
}
