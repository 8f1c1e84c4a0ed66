using System.Collections.Generic;

namespace KransdarTransport.Models
{
	/// <summary>
	/// A direction name with its list of path entries; the list starts empty, so callers can add to
	/// it at once.
	/// </summary>
	public class PathModel
	{
		public string Direction { get; set; }
		public List<string> PathList { get; set; }
		public PathModel()
		{
			PathList = new List<string>();
		}
	}
}
