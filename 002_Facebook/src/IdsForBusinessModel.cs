/*
 * Wraps the JSON "data" array of app-scoped user ids. It can turn that array into a list of appId
 * and appScopedUserId pairs, check whether a given scoped id is present, and build a text form of
 * every entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


public class IdsForBusinessModel
{
	[JsonProperty("data")]
	public IdsForBusinessUserAppModel[] AppList { get; set; }

	public IdsForBusinessModel()
	{
		// An empty array lets each loop run zero times when no data key is read.
		AppList = new IdsForBusinessUserAppModel[0];
	}

	public List<TorroVel.FacebookIdsForBusiness> GetList()
	{
		List<TorroVel.FacebookIdsForBusiness> idsForBusiness = new List<TorroVel.FacebookIdsForBusiness>();
		for (int i = 0; i < AppList.Length; i++)
		{
			TorroVel.FacebookIdsForBusiness item = new TorroVel.FacebookIdsForBusiness();
			// Each entry's App must be non-null, since its Id is read directly.
			item.appId = AppList[i].App.Id;
			item.appScopedUserId = AppList[i].AppScopedUserId;
			idsForBusiness.Add(item);
		}
		return idsForBusiness;
	}

	public bool HasScopedId(string id)
	{
		for (int i = 0; i < AppList.Length; i++)
		{
			// Uses plain string equality, so a null id matches an entry whose scoped id is null.
			if (AppList[i].AppScopedUserId == id)
				return true;
		}
		return false;
	}

	public override string ToString()
	{
		string str = string.Empty;
		for (int i = 0; i < AppList.Length; i++)
		{
            // Leaves a trailing comma; for example, two entries give "A,B,".
            str += AppList[i].ToString() + ",";
		}
		return string.Format("[IdsForBusinessModel: AppList={0}]", str);
	}
}
