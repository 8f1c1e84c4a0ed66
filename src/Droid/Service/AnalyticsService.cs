/*
 * Android IAnalytics implementation; tracking, revenue and error methods have empty bodies and
 * return at once.
 */
using System;
using KransdarTransport.Service;

namespace KransdarTransport.Droid.Service;

public class AnalyticsService : IAnalytics
{
	bool isActivated;

	public void TrackEvent(string eventName)
	{
	}

	public void ReportRevenue(double price)
	{
	}

	public void ReportError(Exception ex)
	{
	}
}
