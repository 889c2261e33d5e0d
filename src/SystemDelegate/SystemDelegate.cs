// The project's shared callback delegates.
using UnityEngine;
using MiniJson;

namespace SystemDelegate
{
	public delegate void VoidDelegate();
	public delegate void NetDelegate(JsonValue jsonData);
	/// <summary>
	/// GoDelegate and LoadAsyncDelegate share one signature but are distinct types, so a variable
	/// of one can't hold an instance of the other.
	/// </summary>
	public delegate void GoDelegate(GameObject go);
	public delegate void BoolDelegate(bool value);
	public delegate bool VoidBoolDelegate();
	public delegate void TexDelegate(Texture2D texture);
	public delegate void StringDelegate(string value);
	public delegate void LoadAsyncDelegate(GameObject go);
}
