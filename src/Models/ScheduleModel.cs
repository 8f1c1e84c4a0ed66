/*
 * Parses one comma-separated arrival line into transport type, route number, direction, seconds
 * until arrival and a number.
 */
using System;
using KransdarTransport.ViewModels;

namespace KransdarTransport.Models
{
	public class ScheduleModel : BaseViewModel
	{
		public ScheduleModel(string scheduleLine)
		{
			var datas = scheduleLine.Split(',');
			// Fewer than five fields leaves every property at its default.
			if (datas.Length < 5)
				return;

			if (datas[0] == "tram")
				TypeOfTransport = TransportType.Tram;
			else if (datas[0] == "bus")
				TypeOfTransport = TransportType.Bus;

			if (datas[0] == "trol")
				TypeOfTransport = TransportType.TrolleyBus;

			RouteNumber = datas[1];
			Direction = datas[2];

			// int.Parse throws on non-numeric text; 90 becomes 00:01:30.
			var secs = int.Parse(datas[3]);
			TimeToArrive = TimeSpan.FromSeconds(secs);

			Number = int.Parse(datas[4]);
		}

		public TransportType TypeOfTransport
		{
			get;set;
		}

		 
		public string RouteNumber
		{
			get;set;
		}
		 
		public string Direction
		{
			get; set;
		}
		 
		public TimeSpan TimeToArrive { get; set; }
		 
		public int Number { get; set; }

	}
}
