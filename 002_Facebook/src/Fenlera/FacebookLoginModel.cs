namespace Fenlera
{
	/**
	 * @description			This is the model of user profile which contains FB id, name, and AccessToken
	 * @created				May 4, 2016
	 */
	public class FacebookLoginModel {
		public bool Success = false;				// flag: yes, no errors
		public string UserId = null;				// user ID
		public string AccessToken = null;			// authentication token
		public string TokenForBusiness;
		public string Name;
		public IdsForBusinessModel IdsForBusiness = null;

		/// <summary>
		/// Starts with an empty business-id model rather than null.
		/// </summary>
		public FacebookLoginModel()
		{
			this.IdsForBusiness = new IdsForBusinessModel();
		}

		/// <summary>
		/// Only plain spaces are removed; throws if Name is null, which it is by default.
		/// </summary>
		public string GetNameWithoutWhitespace()
		{
			return this.Name.Replace(" ", string.Empty);
		}
		
	} // FacebookLoginModel class
} // name space
