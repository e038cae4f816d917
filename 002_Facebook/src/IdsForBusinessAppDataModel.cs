/*
 * Holds one app's category, link, name, namespace and id, read from JSON, and formats them as one
 * string.
 */
using Newtonsoft.Json;


public class IdsForBusinessAppDataModel
{
	[JsonProperty("category")]
	public string Category { get; set; }
	[JsonProperty("link")]
	public string Link { get; set; }
	[JsonProperty("name")]
	public string Name { get; set; }
	[JsonProperty("namespace")]
	public string Namespace { get; set; }
	[JsonProperty("id")]
	public string Id { get; set; }
	public override string ToString()
	{
		// Any null property appears as empty text here.
		return string.Format("[IdsForBusinessAppDataModel: AppCategory={0}, AppLink={1}, AppName={2}, AppNamespace={3}, AppId={4}]", Category, Link, Name, Namespace, Id);
	}
}
