using UnityEngine;

/// <summary>
/// Reopens the maze panel when the player comes back to the ship from a maze run or sweep.
/// </summary>
public class MazeStepStep : StepsPage
{
	public MazeStepStep() : base()
	{
		steps.Enqueue(() =>
		{
			GameObject.Instantiate(Resources.Load(NavigatorManager.UI_MAZE_PATH));
		});
	}
}
