/*
 * Holds static lookup tables only: navMetrix is 4×4 with every row and column a permutation of 0–3
 * and zeros on the diagonal, and rotMap gives a z-axis Euler rotation for each index 0–3.
 */
using UnityEngine;

public class DirMatrix
{
    public static int[,] navMetrix = new int[,] 
    {
        { 0, 1, 3, 2 },
        { 1, 0, 2, 3 },
        { 2, 3, 0, 1 },
        { 3, 2, 1, 0 }};

    public static Vector3[] rotMap = new Vector3[4] 
    {
        new Vector3(0, 0, 0),
        new Vector3(0, 0, 180),
        new Vector3(0, 0, -90),
        new Vector3(0, 0, 90)
    };

    // 炮台炮弹方向改变时候对应的变化方式
    public static int[,] combinations = new int[,] 
    {
        { 1, 2, 0 },
        { 1, 0, 2 },
        { 2, 1, 0 },
        { 2, 0, 1 },
        { 0, 1, 2 },
        { 0, 2, 1 }
    };

    // 可变通配符为0时，以combinations[0,1,2]为基准重新排序，下同[for combinations]   wildcard1Pos ≠ wildcard2Pos
    public static int[,] wildcard1Pos = new int[,]
    {
        { 0, 1, 2 },
        { 1, 0, 2 },
        { 1, 2, 0 }
    };

    /// <summary>
    /// Each row is a permutation of 0–2, and the six rows of combinations together cover every
    /// permutation of 0–2 once.
    /// </summary>
    public static int[,] wildcard2Pos = new int[,]
    {
        { 0, 1, 2 },
        { 0, 2, 1 },
        { 2, 0, 1 }
    };
}
