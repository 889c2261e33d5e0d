/*
 * Mutable integer grid coordinate pair, used for saved treasure positions.
 */
using UnityEngine;

public class MazeInt2 
{
    public MazeInt2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int x { get; set; }
    public int y { get; set; }

}
