/*
 * Maps an output-log reference to files at SessionLogs/<ScheduleId>/<InstanceId><extension> under
 * the application's base directory, then deletes or opens them. Each built path is checked against
 * the SessionLogs root before use. A schedule or instance id that resolves outside that folder
 * raises a fault, and the file is not touched.
 */
using System;
using System.IO;

namespace Obnevio.QuickFields.Agent.Services
{
	using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
	internal static class OutputLogReferenceExtensions
	{
		/// <summary>
		/// Only the main .log file is deleted. A missing schedule folder is not an error and still
		/// returns true, and a delete failure becomes a FailedToDeleteItem fault.
		/// </summary>
		internal static bool Delete(this ComponentModel.OutputLogReference reference)
		{
			string logDirectory = AppInfo.BaseDirectory;
			logDirectory = Path.Combine (logDirectory, "SessionLogs");
			string logRoot = logDirectory;
			logDirectory = Path.Combine (logDirectory, reference.ScheduleId);
			if (Directory.Exists (logDirectory)) {
				logDirectory = Path.Combine (logDirectory, reference.InstanceId + ".log");
				// GetFullPath collapses '..' segments, so an instance id that climbs out of
				// SessionLogs is rejected here.
				if (!IsInsideDirectory (logRoot, logDirectory)) {
					throw ServiceFault.Generate (ServiceFaultCode.FailedToDeleteItem, logDirectory, null);
				}
                
				try {
					File.Delete (logDirectory);
				}
				catch (Exception ex) {
					ServiceFault.Throw (ServiceFaultCode.FailedToDeleteItem, logDirectory, ex);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Opens one part of the log read-only with ReadWrite sharing, so the file can be opened
		/// while another handle writes to it. Summary, Error and Monitor map to .summary, .error
		/// and .monitor; any other part maps to .log.
		/// </summary>
		internal static Stream OpenLogStream(this ComponentModel.OutputLogReference reference, ComponentModel.OutputLogPart part)
		{
			try {
				string logDirectory = AppInfo.BaseDirectory;
				logDirectory = Path.Combine (logDirectory, "SessionLogs");
				string logRoot = logDirectory;
				logDirectory = Path.Combine (logDirectory, reference.ScheduleId);
				string extension;
				
				switch (part) {
					case ComponentModel.OutputLogPart.Summary: extension = ".summary"; break;
					case ComponentModel.OutputLogPart.Error: extension = ".error"; break;
					case ComponentModel.OutputLogPart.Monitor: extension = ".monitor"; break;
					case ComponentModel.OutputLogPart.NotDefined:
					default: extension = ".log"; break;
				}
				
				logDirectory = System.IO.Path.Combine (logDirectory, reference.InstanceId + extension);
				if (!IsInsideDirectory (logRoot, logDirectory)) {
					throw ServiceFault.Generate (ServiceFaultCode.FailedToOpenItem, reference.ScheduleId + "/" + reference.InstanceId, null);
				}
				return new FileStream (logDirectory, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite);
			} catch (IOException ex) {
				System.Text.StringBuilder builder = new System.Text.StringBuilder ();
				if (reference != null) {
					builder.AppendLine (reference.ScheduleId + "/" + reference.InstanceId);
				}
				builder.AppendLine (part.ToString ());
				ServiceFault.Throw (ServiceFaultCode.FailedToOpenItem, builder.ToString (), ex);
				throw;
			}
		}
		
		private static byte[] emptyBuffer = new byte[] { };
		
		/// <summary>
		/// Both paths are made absolute and the root gets a trailing separator, so a sibling folder
		/// like 'SessionLogs2' does not pass as inside 'SessionLogs'. Case is ignored.
		/// </summary>
		private static bool IsInsideDirectory (string baseDirectory, string path)
		{
			string root = Path.GetFullPath (baseDirectory).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath (path).StartsWith (root, StringComparison.OrdinalIgnoreCase);
		}
		
		/// <summary>
		/// Every call raises an ActionNotImplemented fault.
		/// </summary>
		internal static bool DeleteAllReferences (AgentService agentService)
		{
			ServiceFault.Throw (ServiceFaultCode.ActionNotImplemented, string.Empty, null);
			return false;
		}
	}
}
