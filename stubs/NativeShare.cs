// Stands in for the NativeShare plugin (the Android share sheet): each share is logged (Debug.Log, so Host.Log).
public static class NativeShare
{
	public static void Share(string body, string filePath, string url, string subject)
	{
		UnityEngine.Debug.Log("NativeShare.Share body=" + body + " file=" + filePath + " url=" + url + " subject=" + subject);
	}
}
