using UnityEngine;

/// <summary>
/// Marks a box of the maze with its grid cell (row x, column y).
/// </summary>
public class MazeTreasurePos : MonoBehaviour
{
	public int x;
	public int y;
}
