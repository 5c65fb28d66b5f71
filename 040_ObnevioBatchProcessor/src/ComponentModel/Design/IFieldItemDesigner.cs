using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

public interface IFieldItemDesigner
{
    void NotifyFieldSelected( FieldProperties field, object[] fieldValue );
    
    bool IsFieldReadOnly( FieldProperties field );

    bool IsFieldHidden( FieldProperties field );

    /// <summary>
    /// Takes any sequence of fields and returns them as a list in the order the designer chooses.
    /// </summary>
    IList<FieldProperties> SortFields( IEnumerable<FieldProperties> fields );
}
