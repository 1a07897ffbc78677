public static class HelpManager
{
	/// <summary>
	/// The keeper's hint, with one OK button.
	/// </summary>
	public static void ShowGK()
	{
		LanguageManager language = LanguageManager.Instance;
		PopupManager.Instance.SetupLeft(false, null, "");
		PopupManager.Instance.SetupRight(true, null, language.Get("ok"));
		PopupManager.Instance.ShowPanel(language.Get("helpGK"), language.Get("info"));
	}
}
