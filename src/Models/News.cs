/*
 * Newtonsoft.Json maps a news item's JSON fields onto this class, and Preserve keeps all members
 * through linking. Raw title, annotation and content are HTML-decoded each time their matching
 * display property is read, and Image puts a fixed site address before the raw image path.
 */
using Microsoft.Maui.Controls.Internals;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace KransdarTransport.Models;

[Preserve(AllMembers = true)]
public class News
{
	[JsonProperty("date")]
	public string Date { get; set; }
	[JsonProperty("title")]
	public string _title { get; set; }
	public string Title { get { return HttpUtility.HtmlDecode(_title); } }
	[JsonProperty("time")]
	public string Time { get; set; }
	[JsonProperty("annotation")]
	public string _annotation { get; set; }
	public string Annotation { get { return HttpUtility.HtmlDecode(_annotation); } }
	[JsonProperty("content")]
	public string _content { get; set; }
	public string Content { get { return HttpUtility.HtmlDecode(_content); } }
	[JsonProperty("category")]
	public string Category { get; set; }
	[JsonProperty("image")]
	public string _image { get; set; }
	public string Image { get { return "http://www.city-transport.example/" + _image; } }
	[JsonProperty("tags")]
	public IList<object> Tags { get; set; }
}
