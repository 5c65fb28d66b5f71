/*
 * Deletes a result's XML file at SessionResults/<ScheduleId>/<InstanceId>.xml under the base
 * directory and refuses any path that resolves outside SessionResults. Bulk deletion raises an
 * ActionNotImplemented fault.
 */
using System;
using System.IO;

namespace Obnevio.QuickFields.Agent.Services
{
	internal static class ResultsExtensions
	{
		internal static bool Delete(this ComponentModel.Results result)
		{
			string resultDirectory = AppInfo.BaseDirectory;
			resultDirectory = Path.Combine (resultDirectory, "SessionResults");
			string resultRoot = resultDirectory;
			resultDirectory = Path.Combine (resultDirectory, result.ScheduleId);
			
			// A missing schedule folder counts as already deleted and returns true. A delete error
			// becomes a FailedToDeleteItem fault.
			if (Directory.Exists (resultDirectory)) {
				resultDirectory = Path.Combine (resultDirectory, result.InstanceId + ".xml");
				if (!IsInsideDirectory (resultRoot, resultDirectory)) {
					throw ServiceFault.Generate (ServiceFaultCode.FailedToDeleteItem, resultDirectory, null);
				}
				
				try {
					File.Delete (resultDirectory);
				}
				catch (Exception ex) {
					ServiceFault.Throw (ServiceFaultCode.FailedToDeleteItem, resultDirectory, ex);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Prefix test with a trailing separator, so 'SessionResultsX' does not match the root;
		/// case is ignored.
		/// </summary>
		private static bool IsInsideDirectory (string baseDirectory, string path)
		{
			string root = Path.GetFullPath (baseDirectory).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath (path).StartsWith (root, StringComparison.OrdinalIgnoreCase);
		}
		
		internal static bool DeleteAllResults()
		{
			ServiceFault.Throw (ServiceFaultCode.ActionNotImplemented, string.Empty, null);
			return false;
		}
	}
}
