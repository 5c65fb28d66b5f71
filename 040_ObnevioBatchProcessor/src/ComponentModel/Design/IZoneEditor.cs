using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Interface that coordinates zone between StationViewer and ZoneEditor
	/// </summary>
	public interface IZoneEditor
	{
		/// <summary>
		/// Neither call returns a result, so the caller is not told whether the add or remove took
		/// effect.
		/// </summary>
		void AddZone(Zone zone);
		void RemoveZone(Zone zone);
	}
}
