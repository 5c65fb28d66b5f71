/*
 * Hosts a ValueControlLite edited as a string array, forwarding its Instructions text and
 * AllowMultipleValues flag directly to the hosted Control.
 */
using Obnevio.UI.ControlHost;

namespace Obnevio.UI.ControlHosts
{
	/// <seealso cref="GenericControlHost{T, T1}" />
	public class ValueControlHostLite : GenericControlHost<ValueControlLite, string[]>
	{
		public ValueControlHostLite()
		{
		}

		public string Instructions
		{
			get { return this.Control.Instructions; }
			set { this.Control.Instructions = value; }
		}

		public bool AllowMultipleValues
		{
			get { return this.Control.AllowMultipleValues; }
			set { this.Control.AllowMultipleValues = value; }
		}
	}
}
