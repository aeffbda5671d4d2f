using MgCommonUtils = MageCommonTools.MgCommonTools;

public static class ReviewRequestProxy {
	/// <summary>
	/// The store page of this app, where it can be rated.
	/// </summary>
	public static void OpenReview() {
		MgCommonUtils.GetAppInStore(AppSettings.instance.appInfo.appId);
	}
}
