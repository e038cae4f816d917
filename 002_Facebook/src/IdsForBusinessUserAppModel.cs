/*
 * Pairs an app-scoped user id with that app's details from JSON.
 */
using Newtonsoft.Json;


public class IdsForBusinessUserAppModel
{
	[JsonProperty("id")]
	public string AppScopedUserId { get; set; }

	[JsonProperty("app")]
	public IdsForBusinessAppDataModel App { get; set; }

	public override string ToString()
	{
		// App must be non-null here, because ToString is called on it.
		return string.Format("[IdsForBusinessUserAppModel: AppScopedUserId={0}, App={1}]", AppScopedUserId, App.ToString());
	}
}
