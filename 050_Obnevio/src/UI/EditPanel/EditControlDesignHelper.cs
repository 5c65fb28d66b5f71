/*
 * Looks up a designer of type T in the control's service provider. If none is found and a fallback
 * type is given, it creates the fallback with its parameterless constructor. Otherwise the result
 * stays default(T).
 */
using System;
using System.ComponentModel.Design;

namespace Obnevio.UI.EditPanel
{
    public static class EditControlDesignHelper
    {
        public static T FindDesignerInterface<T>(EditPanelControlBase control, Type defaultDesigner)
        {
            T designer = default(T);

            if (control.Provider != null)
            {
                designer = (T)control.Provider.GetService(typeof(T));
            }

            // The comparison returns zero only when the lookup returned nothing (default(T)). A
            // designer found through the provider is therefore never replaced by the fallback.
            if (System.Collections.Generic.Comparer<T>.Default.Compare(designer, default(T)) == 0 && defaultDesigner != null)
            {
                designer = (T)Activator.CreateInstance(defaultDesigner);
            }

            return designer;
        }
    }
}
