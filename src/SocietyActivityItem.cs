/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class SocietyActivityItem : MonoBehaviour
{
    void Start() { }

    void Update() { }
}
