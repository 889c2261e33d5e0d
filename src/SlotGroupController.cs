/*
 * Spins a wheel of slot item controllers and stops it on a chosen symbol. InitGame assigns
 * textures from SlotInfo's groups and sets a random resting angle; StartGame picks a position
 * showing the target symbol and starts the spin. Update then rotates at constant speed for a
 * random time and decelerates uniformly over a computed distance. It finally tweens to the exact
 * target angle while the selection sound plays. InitGame must run before StartGame.
 */
using System;
using Holoville.HOTween;

using UnityEngine;

public class SlotGroupController : MonoBehaviour
{
    public SlotItemController[] slotItemControllers;

    private SlotAnimState animState_;
    private enum SlotAnimState
    {
        stop = 0,
        start,
        slowdown
    }
	public float speed;
	public Vector2 time1Range;
	public float backTime3 = 0.2f;
	public float startDegree;
	public float yCount;

	public float curTime;
	public float curSpeed;
	public float time2;
	public EaseType backEaseType;

	public float targetDegree;

	public Transform rotateTransform;

	public float moreDegree;

    public AudioSource spiningAudio;

    public AudioClip selectedAudio;      

    private SlotInfo slotInfo_;
    private SlotGroup[] slotItems_;
    private int targetPlace_;
    private float time1_;
    private float acce;
    private bool isSlowDown;

    public void InitGame(SlotInfo slotInfo)
    {
        slotInfo_ = slotInfo;  
        slotItems_ = slotInfo_.GenItemGroups(slotItemControllers.Length);
        for (int i = 0; i < slotItems_.Length; i++)
        {
            SlotGroup group = slotItems_[i];
            foreach (int place in group.places)
            {
                slotItemControllers[place].SetTexture(group.slotId);
            }
        }

        int targetPlace = FindTargetPlace(SlotManager.GetInstance().RanIcon());
        // With 12 controllers each slice is 30 degrees, so position 4 gives -30 * 4 - 15 = -135,
        // the centre of that slice.
        float singleDeg = 360 / slotItemControllers.Length;
        float deg = -singleDeg * targetPlace - singleDeg / 2;
        rotateTransform.localEulerAngles = NGUIUtility.GetRefineVec(rotateTransform.localEulerAngles, Vector3Flag.y, deg);
    }

    public void StartGame(int slotId)
    {
        targetPlace_ = FindTargetPlace(slotId);
        time1_ = UnityEngine.Random.Range(time1Range.x, time1Range.y);


        float singleDeg = 360 / slotItemControllers.Length;
        targetDegree = -singleDeg * targetPlace_ - singleDeg / 2;
        RotateTo();
    }
    
    private int FindTargetPlace(int slotId)
    {
        int targetPlace = 0;
        for (int i = 0; i < slotItems_.Length; i++)
        {
            SlotGroup group = slotItems_[i];
            if (group.slotId == slotId)
            {
                // A symbol may appear at several positions, and one is picked at random; a symbol
                // that is absent falls back to position 0.
                targetPlace = group.places[UnityEngine.Random.Range(0, group.places.Count)];
                break;
            }
        }
        return targetPlace;
    }

    public bool IsAnim()
    {
        return animState_ != SlotAnimState.stop;
    }

	public void Update()
	{
		switch (animState_) 
		{
		case SlotAnimState.start:
				
				if (curTime < time1_)
				{
					Vector3 rot = rotateTransform.localEulerAngles;
                    rot.y += speed * Time.deltaTime;
					rotateTransform.localEulerAngles = rot;
				}
				else
				{
					SlowDown();
				}
                curTime += Time.deltaTime;

			break;
		case SlotAnimState.slowdown:
				
				if (curTime < time2)
				{
                    // Uses the speed at the middle of the frame, so the summed steps match the
                    // distance of a uniform deceleration.
                    float curSpd = curSpeed - acce * Time.deltaTime / 2;
					Vector3 rot = rotateTransform.localEulerAngles;
					rot.y += curSpd * Time.deltaTime;
					rotateTransform.localEulerAngles = rot;
                    yCount += curSpd * Time.deltaTime;
                    curSpeed -= acce * Time.deltaTime;
					curTime += Time.deltaTime;
				}
				else
				{
					Vector3 rot = rotateTransform.localEulerAngles;                    
					// Adding 360 to the negative target, e.g. -135 becoming 225, gives the final
					// angle the ease tween settles on.
					rot.y = 360 + targetDegree;
					HOTween.To(rotateTransform, backTime3, new TweenParms().Prop("localEulerAngles", rot).Ease(backEaseType)).Play();
					// The state returns to stop as the tween begins, so IsAnim goes false before
					// the tween finishes.
					animState_ = SlotAnimState.stop;
                    spiningAudio.Stop();
                    AudioManager.GetInstance().PlaySound(selectedAudio);
				}
			break;
		}
		
	}

	public void SlowDown()
	{
		animState_ = SlotAnimState.slowdown;
		curTime = 0;
		startDegree = rotateTransform.localEulerAngles.y;
		// This is the distance from the current angle to the target, plus one extra turn back and
		// moreDegree. Covering it with the speed falling linearly to zero takes time2 = 2 * deg /
		// speed; e.g. deg -720 and speed -360 give time2 4 and acce -90.
		float deg = -360 + targetDegree - moreDegree - startDegree;
		time2 = 2 * deg / speed;
		acce = speed / time2;
		curSpeed = speed;
		yCount = 0;
	}

    public void RotateTo()
    {
        animState_ = SlotAnimState.start;
        curTime = 0;

        if (SessionManager.GetInstance().IsSoundOn())
        {
            spiningAudio.Play();
        }      
    }
}
