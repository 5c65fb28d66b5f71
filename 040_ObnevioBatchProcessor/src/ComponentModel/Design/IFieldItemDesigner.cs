using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

public interface IFieldItemDesigner
{
    void NotifyFieldSelected( FieldNotification fieldNotification, object[] fieldValue );

    /// <summary>
    /// Told when a field's value changed; setting Cancel on the notification undoes the change.
    /// </summary>
    void NotifyFieldChanged( FieldNotification fieldNotification, object[] oldValue, object[] newValue );

    /// <summary>
    /// Told when a key was released in a field; returns the key to keep, Keys.None to drop it.
    /// </summary>
    System.Windows.Forms.Keys NotifyFieldKeyUp( FieldNotification fieldNotification, object[] currentValue, System.Windows.Forms.Keys keyHit );
    
    bool IsFieldReadOnly( FieldProperties field );

    bool IsFieldHidden( FieldProperties field );

    /// <summary>
    /// Takes any sequence of fields and returns them as a list in the order the designer chooses.
    /// </summary>
    IList<FieldProperties> SortFields( IEnumerable<FieldProperties> fields );
}
