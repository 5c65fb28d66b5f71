using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration.Assemblies;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Threading;
using System.Security;

namespace b
{
    /// <summary>
    /// This a stack of handlers for the event raised when the AppDomain is unloaded.
    /// In order to guarantee that AddHandler can be called without the risk failure due to
    /// being unable to prepare the Delegate, we add a handler to the AppDomain Unload and
    /// ProcessExit event covering the object.
    /// </summary>
    internal class ModuleUninitializer: Stack
    {
        /// <summary>
        /// This method adds the given handler to the internal queue, in a
        /// safe manner. The call for PrepareDelegate ensures that there will be no
        /// error adding the handler later.
        /// </summary>
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the try/finally as a constrained region so the finally that releases the lock
            // runs even under out-of-memory or thread abort.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // lockTaken reports whether the lock was actually acquired, so the finally never
                // exits a lock it does not hold.
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate now, so invoking it later at unload cannot fail for lack
                // of preparation.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(@lock);
            }
        }
        /// <summary>
        /// This method is attached to the AppDomain unload event, and runs handlers in
        /// their reverse order of registration.
        /// </summary>
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Enumerating the Stack yields the newest handler first, so modules are torn down
                // in the reverse order of registration.
                foreach (EventHandler @delegate in this)
                {
                    // An exception thrown by one handler stops the remaining handlers, and the
                    // lock is still released by the finally.
                    @delegate.Invoke(source, arguments);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(@lock);
            }
        }
        /// <summary>
        /// This object is the single instance of this class that is created per AppDomain.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;
        private static Object @lock;
        /// <summary>
        /// The construct registers an event listener for the AppDomain events only once. The
        /// handlers will be called in the reverse order of which they are added, hence we can
        /// ensure that the handlers are called in the correct order.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock must exist before the instance is created, because AddHandler and the
            // unload handler both depend on it.
            @lock = new Object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        /// <summary>
        /// This is the default, private constructor, which registers the AppDomain event handler
        /// </summary>
        [SecuritySafeCritical]
        private ModuleUninitializer()
            : base()
        {
            EventHandler sud = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += sud;
            // The same handler is attached to both events, so when both fire the stacked handlers
            // can run more than once.
            AppDomain.CurrentDomain.ProcessExit += sud;
        }
    }
}
