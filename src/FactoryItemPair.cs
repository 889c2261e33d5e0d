/*
 * Serializable base for the model entries below; isShow starts true.
 */
using System;

[Serializable]
public class FactoryItemPair
{
	public int id;
	public string sid;
	public string modelPath;
	public bool isShow = true;

}
