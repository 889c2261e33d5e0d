// A label and the language key whose text it shows; subclasses say which key enum the key comes from.
using System;
using UnityEngine;

[Serializable]
public class LanguageTextPair
{
	public UILabel label;

	// True when no key is set; Refresh then leaves the label as it is.
	protected virtual bool CheckNull()
	{
		return true;
	}

	public virtual string GetKeyStr()
	{
		return string.Empty;
	}

	// Shows the key's text.
	public void Refresh()
	{
		if (label == null || CheckNull()) return;
		label.text = LanguageManager.GetInstance().GetText(GetKeyStr());
	}

	// Shows the key's text used as a format with the arguments.
	public void Refresh(params object[] args)
	{
		if (label == null || CheckNull()) return;
		label.text = string.Format(LanguageManager.GetInstance().GetText(GetKeyStr()), args);
	}

	// Shows the text of another key (a text that is no key shows as it is).
	public void Replace(string key)
	{
		if (label == null) return;
		label.text = LanguageManager.GetInstance().GetText(key);
	}

	public void AddStr(string str)
	{
		if (label == null) return;
		label.text = label.text + str;
	}

	public void SetNull()
	{
		if (label == null) return;
		label.text = string.Empty;
	}

	public void Active(bool isActive)
	{
		if (label == null) return;
		label.gameObject.SetActive(isActive);
	}

	public bool GetActive()
	{
		return label != null && label.gameObject.activeSelf;
	}
}
