/*
 * Keypad panel for entering a non-negative whole number. Set stores a title, a callback and a
 * capped maximum. Digits are appended from the buttons or from the number keys, and delete removes
 * the last digit. After every added digit the value is clamped to the maximum. Submit copies the
 * callback and value, hides the panel, then invokes the callback. Hiding runs Reset, which clears
 * the title, value and callback; _maxValue is only changed by Set.
 */
using System;
using Brarator.Unity;
using TMPro;
using UnityEngine;

public class NumberEntryPanel : DirePanelBase
{
	/// <summary>
	/// Nine nines, which stays below int.MaxValue, so any clamped value still parses.
	/// </summary>
	const int MAX = 999999999;

	public TextMeshProUGUI Number;
	public TextMeshProUGUI TitleText;

	Action<int> _callback;
	int _maxValue;
	int _value;

	public void Set(string title, Action<int> callback, int maxValue = MAX)
	{
		// A maximum of 1 or less becomes 2, and one above MAX becomes MAX; for example, Set with
		// maxValue 0 allows entries up to 2.
		if (maxValue <= 1)
		{
			maxValue = 2;
		}
		else if (maxValue > MAX)
		{
			maxValue = MAX;
		}
		TitleText.text = title;
		_callback = callback;
		_value = 0;
		_maxValue = maxValue;
		Number.text = _value.ToString("#,0");
	}

	void Reset()
	{
		Number.text = "0";
		TitleText.text = string.Empty;
		_value = 0;
		_callback = null;
	}

	protected override void OnPanelAwake()
	{
		Reset();
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
		Reset();
	}

	protected override void OnPanelUpdate()
	{
	}

	/// <summary>
	/// Each key is checked on its own, so several digits pressed in the same frame are appended in
	/// order 0 to 9, after any delete.
	/// </summary>
	internal override void TestKeyInputs()
	{
		if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
		{
			RemoveDigit();
		}
		if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0))
		{
			AddDigit(0);
		}
		if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
		{
			AddDigit(1);
		}
		if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
		{
			AddDigit(2);
		}
		if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
		{
			AddDigit(3);
		}
		if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
		{
			AddDigit(4);
		}
		if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
		{
			AddDigit(5);
		}
		if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
		{
			AddDigit(6);
		}
		if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
		{
			AddDigit(7);
		}
		if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Alpha8))
		{
			AddDigit(8);
		}
		if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
		{
			AddDigit(9);
		}
	}

	internal override void OnEnterPressed()
	{
		OnClick_Submit();
	}

	public void OnClick_Submit()
	{
		// The callback and value are copied first, so they survive if hiding runs OnPanelHide,
		// whose Reset clears both.
		var result = _callback;
		var value = _value;
		Hide();
		if (null != result)
		{
			result(value);
		}
	}

	public void OnClick_Del()
	{
		RemoveDigit();
	}

	public void OnClick_0()
	{
		AddDigit(0);
	}

	public void OnClick_1()
	{
		AddDigit(1);
	}

	public void OnClick_2()
	{
		AddDigit(2);
	}

	public void OnClick_3()
	{
		AddDigit(3);
	}

	public void OnClick_4()
	{
		AddDigit(4);
	}

	public void OnClick_5()
	{
		AddDigit(5);
	}

	public void OnClick_6()
	{
		AddDigit(6);
	}

	public void OnClick_7()
	{
		AddDigit(7);
	}

	public void OnClick_8()
	{
		AddDigit(8);
	}

	public void OnClick_9()
	{
		AddDigit(9);
	}

	void AddDigit(int digit)
	{
		try
		{
			// Appends by joining the text, so 12 and 3 give "123", and 0 and 5 give "05", which
			// parses as 5. A result beyond int.MaxValue throws, and the catch leaves the value
			// unchanged.
			_value = int.Parse(_value + "" + digit);
		}
		catch (Exception)
		{
			// do nothing;
		}
		// For example, with a maximum of 500, the value 457 followed by 9 gives 4579, which is
		// clamped to 500.
		if (_value > _maxValue)
		{
			_value = _maxValue;
		}
		Number.text = _value.ToString("#,0");
	}

	void RemoveDigit()
	{
		// A single digit or zero goes straight to 0.
		if (_value <= 9)
		{
			_value = 0;
			Number.text = "0";
			return;
		}
		var str = _value.ToString();
		// Drops the last character, so 1234 becomes "123" and then 123.
		str = str.Substring(0, str.Length - 1);
		try
		{
			_value = int.Parse(str);
		}
		catch (Exception)
		{
			// do nothing;
		}
		Number.text = _value.ToString("#,0");
	}
}
