// Stand-in for the NGUI widget library: a label's text, and an event trigger that calls the handler the
// scene gives it, with UIEventTrigger.current set during the call. Nothing is drawn.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public Action onClick;
	public Action onPress;

	public void OnClick()
	{
		fire(onClick);
	}

	public void OnPress(bool isPressed)
	{
		if (isPressed) fire(onPress);
	}

	private void fire(Action handler)
	{
		if (null == handler) return;
		current = this;
		try
		{
			handler();
		}
		finally
		{
			current = null;
		}
	}
}
