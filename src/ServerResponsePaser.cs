/// <summary>
/// Turns reply text into ServerResponseData. Status stays Failure unless a status field is present,
/// in which case its number is cast to the enum. The token and inviteCode fields are copied as
/// strings. JsonData takes the data field, but a savetime field overrides it because it is read
/// later, which is why the Savetime case reads its value from JsonData.
/// </summary>
public class ServerResponsePaser
{
	public static ServerResponseData ParseServerResponse(string responseText)
	{
		JSONObject responseJson = new JSONObject(responseText);
		
		ServerResponseData responseData;
		
		responseData = new ServerResponseData();
		
		responseData.Status = ServerResponseStatus.Failure;
		
		JSONObject rsStatus = responseJson.GetField("status");
		if(rsStatus != null)
		{
			int status = (int)rsStatus.n;
			responseData.Status = (ServerResponseStatus)status;
		}

		JSONObject rsToken = responseJson.GetField("token");
		
		if(rsToken != null)
		{
			responseData.Token = rsToken.str;
		}

		JSONObject data = responseJson.GetField("data");

		if (data != null) {
            responseData.JsonData = data;
		}

		JSONObject savetime = responseJson.GetField("savetime");
		
		if(savetime != null)
		{
			responseData.JsonData = savetime;
		}

		JSONObject inviteCode = responseJson.GetField("inviteCode");

		if (inviteCode != null)
		{
			responseData.InviteCode = inviteCode.str;
		}

		return responseData;
	}
}
