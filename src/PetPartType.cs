/*
 * Serializable record pairing a pet id with a model path.
 */
using System;
using UnityEngine;

[Serializable]
public class PetPartType {
    public int petId_;
    public string modelPath_;
}
