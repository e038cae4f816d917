/**
 * @description			This is the model of user product response after making Facebook Payment
 * @created				May 4, 2016
 */
public class FacebookPurchaseModel {
	public string paymentId;						// unique id for each orders
	public string signedRequest;					// signed request for pingback - this can be in base64 encoded
	public string status = null; 					// "completed" and "canceled"
	/// <summary>
	/// Both flags start false; status and error stay null until a response fills them.
	/// </summary>
	public bool isAsynchronous = false;
	public bool success = false;
	public string error = null;
} // class
