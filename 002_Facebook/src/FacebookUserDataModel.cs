/*
 * Maps a JSON user record's name, id, business token and business ids onto properties through
 * Newtonsoft attributes.
 */
using Newtonsoft.Json;


public class FacebookUserDataModel
{
	[JsonProperty("name")]
	public string UserName { get; set; }

	[JsonProperty("id")]
	public string UserId { get; set; }

	[JsonProperty("token_for_business")]
	public string TokenForBusiness { get; set; }

	[JsonProperty("ids_for_business")]
	public IdsForBusinessModel IdsForBusiness { get; set; }

	public FacebookUserDataModel()
	{
		// Keeps IdsForBusiness non-null when the JSON has no ids_for_business key.
		IdsForBusiness = new IdsForBusinessModel();
	}
}
