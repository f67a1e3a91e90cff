/*
 * Toggles a shared static 0/1 flag on each press; Start resets it to 0.
 */
using UnityEngine;

public class ButtonHandlerPressed : MonoBehaviour {
	public static float _buttonState = 0;
	void Start()
	{
		_buttonState = 0;
	}
	public void pressButton()
	{
		_buttonState = ((_buttonState == 0) ? 1 : 0);
	}
}
