using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup: a panel with a title, a message and two buttons, each with a label Text.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public static PopupManager Instance;

	public GameObject panel;
	public Text title;
	public Text message;
	public Button leftButton;
	public Button rightButton;

	private Action onLeft, onRight;

	void Awake()
	{
		Instance = this;
	}

	public void SetupLeft(bool shown, Action onClick, string label)
	{
		onLeft = onClick;
		Setup (leftButton, shown, label);
	}

	public void SetupRight(bool shown, Action onClick, string label)
	{
		onRight = onClick;
		Setup (rightButton, shown, label);
	}

	private void Setup(Button button, bool shown, string label)
	{
		button.gameObject.SetActive (shown);
		button.GetComponentInChildren<Text>().text = label;
	}

	public void ShowPanel(string text, string header)
	{
		message.text = text;
		title.text = header;
		panel.SetActive (true);
	}

	// Called by the left button.
	public void LeftPressed()
	{
		Press (onLeft);
	}

	// Called by the right button.
	public void RightPressed()
	{
		Press (onRight);
	}

	private void Press(Action action)
	{
		panel.SetActive (false);
		if (action != null)
		{
			action();
		}
	}
}
