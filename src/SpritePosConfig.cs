/*
 * Holds fixed sprite positions: a nine-entry grid in columns of four, spaced 115 apart in x and
 * 110 apart in y, plus four top positions at y 6.
 */
using UnityEngine;

public class SpritePosConfig {

    public static Vector3[] pos = new Vector3[] { new Vector3(0, -130, 0), new Vector3(0, -240, 0), new Vector3(0, -350, 0), new Vector3(0, -460, 0),
                                                  new Vector3(115, -130, 0), new Vector3(115, -240, 0), new Vector3(115, -350, 0), new Vector3(115, -460, 0),
                                                  new Vector3(230, -130, 0)};

    public static Vector3 topPos1 = new Vector3(-12, 6, 0);
    public static Vector3 topPos2 = new Vector3(-68, 6, 0);
    public static Vector3 topPos3 = new Vector3(-150, 6, 0);
    public static Vector3 topPos4 = new Vector3(-230, 6, 0);
}
