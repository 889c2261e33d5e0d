/*
 * Spawns a random prefab from effects after a random wait, again and again, at a random point
 * inside this object's BoxCollider and parented to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Effects/BUDO /RangeEmitter")]
/// <summary>
/// 范围发射器
/// </summary>
public class RangeEmitter : MonoBehaviour {
    //使用的效果
    public GameObject[] effects;
    //触发的间隔时间
    public Vector2 intervalRange;

    private BoxCollider boxCollider_;
    // Use this for initialization
	void Start () {
    // Null when the attached collider is not a BoxCollider; judgePosition relies on a box.
    boxCollider_ = this.collider as BoxCollider;	
    StartCoroutine(Triggle());
	}
    /// <summary>
    /// 产生一个在box范围内的点
    /// </summary>
    /// <returns></returns>
    private Vector3 judgePosition()
    {
        // Center plus a uniform offset of up to half the size per axis, in local space; e.g.
        // center (0,1,0), size (4,2,4) gives y between 0 and 2.
        Vector3 position = boxCollider_.center;
        position.x += Random.Range(-boxCollider_.size.x / 2, boxCollider_.size.x / 2);
        position.y += Random.Range(-boxCollider_.size.y / 2, boxCollider_.size.y / 2);
        position.z += Random.Range(-boxCollider_.size.z / 2, boxCollider_.size.z / 2);
        return position;
    }


    IEnumerator Triggle()
    {
      while(true)
      {
          yield return new WaitForSeconds(Random.Range(intervalRange.x,intervalRange.y));
          Vector3 pos = judgePosition();
          // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
          // chosen.
          GameObject preEffect = effects[Random.Range(0,effects.Length)];
          GameObject effect = Instantiate(preEffect) as GameObject;
          effect.transform.parent = transform;
          effect.transform.localPosition = pos;
      }
    }
}
