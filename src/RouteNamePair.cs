/*
 * Holds a defending and an attacking route path as one serializable pair.
 */
using System;

[Serializable]
public class RouteNamePair
{
	public string defendRoutePath_;
	
	public string attackRoutePath_;

}
