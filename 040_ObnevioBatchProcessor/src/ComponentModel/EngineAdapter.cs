namespace Obnevio.BatchProcessor.ComponentModel
{
    using System;

    using Obnevio.Project;
    using System.Runtime.InteropServices.ComTypes;
	using System.Runtime.InteropServices;
	using System.Globalization;

    /// <summary>
    /// Holds one COM engine and its event connection; the engine is created in ChangeEngine and
    /// initialized on first GetEngine.
    /// </summary>
    internal class EngineAdapter : _IBPEngineExImpl, IDisposable
    {
        #region Instance Variables

        private bool isInitialized;
        private Type currentEngineType = null;
        private IConnectionPoint _EngineEvents;

        #endregion

        public bool ChangeEngine(Type engineType)
        {
            //If we've already created our engine, determine if it's going to be a replacement of our internal engine
            if (null != this.m_pMyEngine)
            {
                // The same type keeps the existing instance and its settings; a different type
                // releases it first.
                if (currentEngineType != null && currentEngineType.Equals(engineType))
                {
                    return true;
                }

                this.DisconnectEngine();
                this.m_pMyEngine = null;
                this.isInitialized = false;
            }
            return InternalCreate(engineType);
        }


        public string Name
        {
            get { return (m_pMyEngine != null) ? m_pMyEngine.Name : string.Empty; }
        }

        protected SelsaTo.IBPEngineEx m_pMyEngine;

		private bool InternalCreate(Type engineType)
		{
			try
			{
				this.m_pMyEngine = (SelsaTo.IBPEngineEx)Activator.CreateInstance(engineType);
			}
			catch (COMException e) // NOTE: Interop wrapped exception
			{
				//Handle some rare cases where creating the engine instance using the activator dynamic caches
				//incorrectly causes a REGDB_E_CLASSNOTREG exception.  These cases surface when scanning in
				//a citrix environment using two different engines (i.e. avago and rteng).  Subsequent calls to 
				//return an instance of the engine, after this exception works fine.
				if (e.ErrorCode == -2147221230) //Constant for REGDB_E_CLASSNOTREG
				{
					this.m_pMyEngine = null;
				}
				else
				{
					throw;
				}
			}

			// fallback, if we couldn't get the engine dynamically, create it unsafely with an owner string
			if (null == this.m_pMyEngine)
			{
				try
				{
					Guid g = engineType.GUID;
					this.m_pMyEngine = (SelsaTo.IBPEngineEx)LicensedCOMBuilder.GetObject(g, "Copyright (c) 2006 Torrivel Management Center, Inc");
				}
				catch (Exception ex)
				{
					BaseProject.ShowErrorMessage(ex);
				}
			}

			// only if it was successful... update our fields
			if (null != this.m_pMyEngine)
			{
				currentEngineType = engineType;
				try
				{
					// Sends the current UI culture to the engine; a failure is shown but does not
					// undo the creation.
					this.m_pMyEngine.set_Properties("CULTURE", System.Globalization.CultureInfo.CurrentUICulture.Name);
				}
				catch (Exception ex)
				{
					BaseProject.ShowErrorMessage(ex);
				}
			}

			return (null != m_pMyEngine);
		}

		/// <summary>
		/// Finalizer that disconnects the engine event sink and releases the engine reference.
		/// </summary>
		~EngineAdapter()
		{
			try
			{
				// Runs on the finalizer thread, so a released COM object raises
				// InvalidComObjectException, which is ignored.
				if (cookie != -1)
				{
					_EngineEvents.Unadvise(cookie);
				}
			}
			catch (InvalidComObjectException)
			{
			}

			this.m_pMyEngine = null;
			this.cookie = -1;
		}

        private int cookie = -1;
        public bool IsInitialized
        {
            get { return this.isInitialized; }
        }

        public void Initialize(IntPtr windowHandle)
        {
            // Runs once; isInitialized becomes true only after the event sink is advised, so a
            // failure part way through lets the next call try again.
            if (this.m_pMyEngine != null && this.isInitialized == false)
            {
                // initialize the engine
                m_pMyEngine.Initialize(windowHandle.ToInt32());

                // hook up the events from the engine back to this
                var pCPContainer = (IConnectionPointContainer)m_pMyEngine;
                var iid_ConnectionPointToHookupTo =
                    typeof(SelsaTo._IBPEngineExEvents).GUID;

                pCPContainer.FindConnectionPoint(
                    ref iid_ConnectionPointToHookupTo,
                    out this._EngineEvents);

                // Hook up outgoing events to this object.
                _EngineEvents.Advise(this, out this.cookie);

                this.isInitialized = true;
            }
        }

        public SelsaTo.IBPEngineEx GetEngine()
        {
            if (this.m_pMyEngine != null && this.isInitialized == false)
            { 
                IntPtr handle = BPManager.Instance.MainFormHandle;
                this.Initialize(handle);                
            }

            return this.m_pMyEngine;
        }

        public void DisconnectEngine()
        {
            try
            {
                if (cookie != -1)
                {
                    _EngineEvents.Unadvise(cookie);
                }

                if (_EngineEvents != null)
                {
                    Marshal.ReleaseComObject(_EngineEvents);
                }
                if (null != m_pMyEngine)
                {
                    // Releases the runtime wrapper at once instead of waiting for garbage
                    // collection.
                    Marshal.ReleaseComObject(m_pMyEngine);
                }

                m_pMyEngine = null;
                currentEngineType = null;
                isInitialized = false;
                cookie = -1;
            }
            catch (COMException cex)   // NOTE: Interop wrapped exception
            {
                BaseProject.ShowErrorMessage(cex);
            }
        }

		#region IDispose implementation

		public void Dispose()
		{
			this.DisconnectEngine();
		}
		#endregion
	}
}
