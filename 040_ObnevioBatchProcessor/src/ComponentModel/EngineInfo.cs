namespace Obnevio.BatchProcessor.ComponentModel
{
	/// <summary>
	/// Holds the name and ProgID of an engine.
	/// </summary>
	internal class EngineInfo 
	{ 
		private string m_name; 
		private string m_progid; 
		public EngineInfo(string name, string progid) 
		{ 
			m_name = name; 
			m_progid = progid; 
		} 
		public string Name 
		{ 
			get{return m_name;} 
			set{m_name = value;} 
		} 
		public string ProgID 
		{ 
			get{return m_progid;} 
			set{m_progid = value;} 
		} 
	} 
}
