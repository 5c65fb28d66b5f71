/*
 * Runs the handlers registered on STAThreadStarted on a single-threaded apartment thread from the
 * COM+ thread pool. RunOnSTAThread wraps the delegate and its arguments in STACallObject and
 * blocks while COM+ calls its OnCall on that thread. Any result or exception is then handed back
 * to the caller's thread.
 */
using System;
using System.EnterpriseServices;

namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    public static class STAInvoker
    {
        /// <summary>
        /// Represent an event that can be raised if STAInvoker pool thread started
        /// </summary>
        public static event STAThreadStart? STAThreadStarted;
        private static ServiceConfig _serviceConfig;
        static STAInvoker()
        {
            _serviceConfig = new ServiceConfig();
            // Every Activity built from this shared configuration dispatches onto STA pool
            // threads.
            _serviceConfig.ThreadPool = ThreadPoolOption.STA;
        }

        /// <summary>
        /// STAInvoker method to insure the registered handler is running in STA thread
        /// </summary>
        public static object RunOnSTAThread(object[] parameters)
        {
            // With no handler registered, nothing is dispatched and the caller gets null.
            if (STAThreadStarted is not null)
            {
                // A new Activity is created for each call, so calls do not share one activity.
                Activity activity = new Activity(_serviceConfig);
                STACallObject callobj = new STACallObject(STAThreadStarted, parameters);
                // Blocks until OnCall has finished on the STA thread.
                activity.SynchronousCall(callobj);
                if (callobj.Exception is not null) {
                    // Rethrows on the caller's thread the exception captured inside OnCall.
                    throw callobj.Exception;
                }
                return callobj.Result;
            } else
            {
                return null;
            }
        }

        private class STACallObject : IServiceCall
        {
            private STAThreadStart _method;
            private object[] _parameters;
            private object _result;
            private Exception _exception;

            public STACallObject(STAThreadStart method, object[] parameters)
            {
                _method = method;
                _parameters = parameters;
            }

            public object Result { get { return _result; } }

            public Exception Exception { get { return _exception; } }

            public void OnCall()
            {
                try
                {
                    _result = _method.Invoke(_parameters);
                }
                catch (Exception ex)
                {
                    // Stores the exception so RunOnSTAThread can rethrow it once SynchronousCall
                    // returns.
                    _exception = ex;
                }
            }
        }
    }

}
