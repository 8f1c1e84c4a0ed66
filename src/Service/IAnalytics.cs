/*
 * An analytics contract for named events, revenue amounts and reported exceptions.
 */
using System;

namespace KransdarTransport.Service
{
    public interface IAnalytics
    {
        void TrackEvent(string eventName);

        void ReportRevenue(double price);

        void ReportError(Exception ex);
    }
}
