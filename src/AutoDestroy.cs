using UnityEngine;

/// <summary>
/// Destroys its GameObject once the remaining life drops below zero. SetLifeTime called after Awake
/// overrides lifeTime_.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    float life_;

    public float lifeTime_ = 3.0f;

    // Use this for initialization
    void Awake()
    {
        life_ = lifeTime_;
    }

    public void SetLifeTime(float lifeTime)
    {
        life_ = lifeTime;
    }

    // Update is called once per frame
    void Update()
    {
        life_ -= Time.deltaTime;

        if (life_ < 0)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
