/*
 * Two sealed classes take incoming event calls and pass each one to its matching delegate field,
 * which runs only when set. Each constructor starts m_dwCookie at 0 and every delegate at null, so
 * nothing is forwarded until a delegate is assigned.
 */
namespace BPINTERFACES81Lib {
    using System.Runtime.InteropServices;


    
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed partial class _IBPTokenEvents_SinkHelper {
        
        public void OnValueChanged(string varColumn, string varData) {
            // With no delegate set, the event is dropped quietly rather than throwing a
            // NullReferenceException.
            if ((m_OnValueChangedDelegate != null)) {
                m_OnValueChangedDelegate(varColumn, varData);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a helper.
        /// </summary>
        internal _IBPTokenEvents_SinkHelper() {
            m_dwCookie = 0;
            m_OnValueChangedDelegate = null;
        }
    }

    
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed partial class _IBPZoneManagerEvents_SinkHelper {
        public void OnAddedZone(IBPZoneEx pZone) {
            if ((m_OnAddedZoneDelegate != null)) {
                m_OnAddedZoneDelegate(pZone);
            }
        }
        /// <summary>
        /// Uses its own delegate field, so added-zone and removed-zone handlers are set separately.
        /// </summary>
        public void OnRemoveZone(IBPZoneEx pZone) {
            if ((m_OnRemoveZoneDelegate != null)) {
                m_OnRemoveZoneDelegate(pZone);
            }
        }

        internal _IBPZoneManagerEvents_SinkHelper() {
            m_dwCookie = 0;
            m_OnAddedZoneDelegate = null;
            m_OnRemoveZoneDelegate = null;
        }
    }
}
