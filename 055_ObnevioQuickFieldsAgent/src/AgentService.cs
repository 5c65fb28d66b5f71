/*
 * Hosts the agent application as a Windows service: OnStart creates, initializes and starts it,
 * OnStop and OnShutdown stop and dispose it, and pause and continue are passed on to it.
 */
using System;
using System.ServiceProcess;
using Obnevio.QuickFields.Agent.Runtime;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// The Windows service "Quick Fields Agent": runs the agent application from start to stop, and pauses and
    /// continues it with the service.
    /// </summary>
    public class AgentService : ServiceBase
    {
        /// <summary>
        /// Set in OnStart and cleared in OnStop, so it is null before the service starts and after
        /// it stops.
        /// </summary>
        AgentApplication application;

        public AgentService()
        {
            this.ServiceName = "Quick Fields Agent";
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
            this.AutoLog = false;
        }

        protected override void OnStart(string[] args)
        {
            this.application = AgentApplication.CreateAgentApplicationInstance();
            this.application.Initialize(args);
            this.application.Start();
        }

        protected override void OnStop()
        {
            // The null check makes a second stop, such as a shutdown after a stop, do nothing.
            if (this.application != null)
            {
                this.application.Stop(null);
                this.application.Dipose();
                this.application = null;
            }
        }

        protected override void OnShutdown()
        {
            this.OnStop();
        }

        protected override void OnPause()
        {
            // Uses the application that OnStart created.
            this.application.Pause(null);
        }

        protected override void OnContinue()
        {
            this.application.Continue(null);
        }
    }
}
