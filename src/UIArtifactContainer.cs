/*
 * Re-parents an artifact model under component_ with a fixed pose. Init records the first model's
 * local position and rotation once. SetArtifactModel adopts a new model and applies that pose
 * together with the scale given to SetScale. DestroyArtifact removes the current model.
 */
using UnityEngine;

public class UIArtifactContainer : MonoBehaviour {
  public Transform component_;
  public Transform artifactModel_;
  
  private GameObject artifactController;
  private Vector3 artifactModePos_;
  private Quaternion artifactModelRot_;
  private Vector3 artifactModelScale_;
  /// <summary>
  /// Guards Init so that the pose is captured only once; later models reuse the first model's
  /// position and rotation, not their own.
  /// </summary>
  private bool isInit_ = false;

  private void Start()
  {
      Init();
   
  }

  private void Init()
  {
    if (!isInit_)
    {
      artifactModePos_ = artifactModel_.localPosition;
      artifactModelRot_ = artifactModel_.localRotation;
      isInit_ = true;
    }
  }

  public Vector3 GetScale()
  {
    return artifactModelScale_;
  }

  /// <summary>
  /// The scale is never read from a model and defaults to Vector3.zero, so SetScale should come
  /// before SetArtifactModel or the new model is shrunk to nothing.
  /// </summary>
  public void SetScale(Vector3 scale)
  {
    artifactModelScale_ = scale;
  }

  public Vector3 GetPosition()
  {
    return artifactModePos_;
  }

  public Quaternion GetRotation()
  {
    return artifactModelRot_;
  }

  public Transform GetArtifactModel()
  {
    return artifactModel_;
  }

  public void SetArtifactModel(GameObject newArtifact)
  {
    artifactController = newArtifact;
    artifactModel_ = artifactController.transform;
    // If Start has not run yet, this call captures the pose from the new model itself, so
    // ReplaceArtifact keeps its current local pose.
    Init();

    ReplaceArtifact();
  }

  public void DestroyArtifact()
  {
    if (artifactModel_ != null)
    {
      Destroy(artifactModel_.gameObject);
      artifactModel_ = null;
      artifactController = null;
    }
  }

  private void ReplaceArtifact()
  {
    // Re-parenting comes first so that the following local values are measured relative to
    // component_.
    artifactModel_.parent = component_;
    artifactModel_.localPosition = artifactModePos_;
    artifactModel_.localRotation = artifactModelRot_;
    artifactModel_.localScale = artifactModelScale_;
  }
}
