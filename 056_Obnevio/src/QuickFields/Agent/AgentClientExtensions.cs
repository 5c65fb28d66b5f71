/*
 * Extension helpers that set AgentClient's error-handling and session-restore flags or pass an
 * exception to its handler; for any other IAgentClient implementation each call does nothing.
 */
using System;
using Microsoft.ManagementConsole;

namespace Obnevio.QuickFields.Agent
{
	internal static class AgentClientExtensions
	{
		internal static void SetHandleErrors(this IAgentClient service, bool handleErrors)
		{
			if (service is AgentClient)
			{
				((AgentClient)service).HandleErrors = handleErrors;
			}
		}

		internal static void MaintainSessionId(this IAgentClient service, bool shouldMaintain)
		{
			if (service is AgentClient)
			{
				((AgentClient)service).RestoreSessionId = shouldMaintain;
			}
		}

		internal static void HandleException(this IAgentClient service, Exception error)
		{
			if (service is AgentClient)
			{
				((AgentClient)service).HandleCommunicationException(error);
			}
		}
	}
}
