/*
 * Receives a JSON time response through Newtonsoft.Json. Each property maps one snake_case field,
 * such as week number, unix time, timezone and the daylight-saving values.
 */
using System;
using Newtonsoft.Json;

namespace KransdarTransport.Models;

public class TimeModel
{
	[JsonProperty("week_number")]
	public int WeekNumber { get; set; }
	[JsonProperty("utc_offset")]
	public string utc_offset { get; set; }
	[JsonProperty("utc_datetime")]
	public DateTime UtcDatetime { get; set; }
	[JsonProperty("unixtime")]
	public int unixtime { get; set; }
	[JsonProperty("timezone")]
	public string timezone { get; set; }
	[JsonProperty("raw_offset")]
	public int raw_offset { get; set; }
	/// <summary>
	/// dst_until and dst_from are typed object, so they accept null or any JSON value.
	/// </summary>
	[JsonProperty("dst_until")]
	public object dst_until { get; set; }
	[JsonProperty("dst_offset")]
	public int dst_offset { get; set; }
	[JsonProperty("dst_from")]
	public object dst_from { get; set; }
	[JsonProperty("dst")]
	public bool dst { get; set; }
	[JsonProperty("day_of_year")]
	public int day_of_year { get; set; }
	[JsonProperty("day_of_week")]
	public int day_of_week { get; set; }
	[JsonProperty("datetime")]
	public DateTime datetime { get; set; }
	[JsonProperty("client_ip")]
	public string client_ip { get; set; }
	[JsonProperty("abbreviation")]
	public string abbreviation { get; set; }
}
