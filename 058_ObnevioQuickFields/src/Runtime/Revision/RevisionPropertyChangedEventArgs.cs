/*
 * Carries one property change to property-action handlers: the session item, the designer, the
 * reflected property, the old and new values, and a context object. It marks itself as a
 * PropertyChanged action through its base constructor. Every value is fixed at construction and
 * exposed through read-only properties.
 */
using System.Reflection;

using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Runtime.Revision {
	public class RevisionPropertyChangedEventArgs : PropertyActionEventArgs {
    ISessionItem item;

    BPItemDesigner designer;

    PropertyInfo propertyInfo;

    object oldValue;

    object newValue;

    object context;

    /// <summary>
    /// Passing PropertyChanged to the base fixes the action kind; every argument is stored as given
    /// and no argument is checked for null.
    /// </summary>
    public RevisionPropertyChangedEventArgs( ISessionItem item,
                                             BPItemDesigner designer,
                                             PropertyInfo property,
                                             object oldValue,
                                             object newValue,
                                             object context )
      : base( RevisionPropertyAction.PropertyChanged ) {
      this.item = item;
      this.designer = designer;
      this.propertyInfo = property;
      this.oldValue = oldValue;
      this.newValue = newValue;
      this.context = context;
    }

    public ISessionItem SessionItem {
      get { return item; }
    }

    public BPItemDesigner Designer {
      get {
        return designer;
      }
    }

    public PropertyInfo PropertyInfo {
      get {
        return propertyInfo;
      }
    }

    public object OldValue {
      get {
        return oldValue;
      }
    }

    public object NewValue {
      get {
        return newValue;
      }
    }

    public object Context {
      get {
        return context;
      }
    }

  }
}
