// Stand-in for the iOS native plug-in's types: only needed to compile, nothing on iOS runs here.
public enum InAppPurchaseState
{
	Purchased,
	Restored,
	Deferred,
	Failed
}

public class IOSStoreKitResponse
{
	public string productIdentifier;
	public InAppPurchaseState state;
	public string error;
}

public class ISN_Result
{
	public bool IsSucceeded;
}

public class IOSMessage
{
	public static IOSMessage Create(string title, string message)
	{
		return new IOSMessage();
	}

	public static IOSMessage Create(string title, string message, string ok)
	{
		return new IOSMessage();
	}
}
