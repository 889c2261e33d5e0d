/*
 * Lets an object carry one integer id for other scripts to read.
 */
using UnityEngine;

public class IdContainer : MonoBehaviour {

    public int id;
}
