/*
 * Pairs a key with a typed state and exposes both through IUISetting, where the value is untyped;
 * ToString shows only the state.
 */
using System;

namespace Obnevio.BatchProcessor.Runtime
{
    public class UISetting<T> : IUISetting
    {
        public String DisplayName;
        public String Key;
        public T State;

        public UISetting(String key,T state) {
            this.Key = key;
            this.State = state;

        }
        #region IUISetting Members

        String IUISetting.Key {
            get { return this.Key; }
        }

        object IUISetting.Value {
            get {return this.State; }
            // A value of another type throws InvalidCastException.
            set { this.State = (T)value; }
        }
        #endregion
        

        public override string ToString()
        {
            return string.Format("{0}", this.State);
        }
    }
}
