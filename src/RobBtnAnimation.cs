/*
 * Slides and fades a group of button widgets between a hidden source position and their placed
 * position. StartImpl runs once, from Start or lazily from either animation, and takes the placed
 * local position as destination and offsets it to get the source. PlayAnimation moves from source
 * to destination while fading in, and PlayRevertAnimation moves back while fading out; isFinish_
 * is false while either runs. When isPanelChange is set, the object is reparented to its original
 * parent during the animation and to that parent's parent afterwards.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class RobBtnAnimation : MonoBehaviour {
	
	public UIWidget[] btnWidgets;

	public float hideOffsetX;
	public float hideOffsetY;
	public float outTime;
	public float alphaOutTime;
	public int waitTurnCount = 2;
	
	public EaseType easeType;
	
	public bool isAtSource;
	public bool isPanelChange;
	
	private Vector3 destPos_;
	private Vector3 sourcePos_;
	
	private bool isStart_ = false;
	
	private bool isFinish_ = true;
	
	private Transform panelTrans_;
	
	// Use this for initialization
	public void Start () {
		// PlayAnimation or PlayRevertAnimation may already have run StartImpl before Start.
		if(!isStart_)
			StartImpl();
	}
	
	public void StartImpl()
	{

		panelTrans_ = transform.parent;
		
		destPos_ = this.transform.localPosition;
		
		// The source is the destination shifted back by the offsets; e.g. destination (100, 50)
		// with hideOffsetX 40 and hideOffsetY 0 gives (60, 50).
		sourcePos_ = new Vector3(destPos_.x-hideOffsetX, destPos_.y-hideOffsetY, destPos_.z);
		BJDebug.Log("the beh is "+enabled);
      
		// Either starts hidden at the source, or leaves the buttons in place and moves them under
		// the outer parent.
		if(isAtSource){
			
			this.transform.localPosition = sourcePos_;
			foreach(UIWidget widget in btnWidgets)
			{
				widget.alpha = 0;
			}
		}
		else{
			ClosePanel();
		}
		
		isStart_ = true;
	}
	
	public IEnumerator PlayAnimation () {
		
		if(!isStart_)
			StartImpl();
		
		isFinish_ = false;
		OpenPanel();
		this.transform.localPosition = sourcePos_;
		foreach(UIWidget widget in btnWidgets)
		{
			widget.alpha = 0;
		}
		yield return waitTurnCount; //keep the waiting time same with robbuttonanimationinside
		
		foreach(UIWidget widget in btnWidgets)
		{
			Color destColor = widget.color;
			destColor.a = 1;
			
			HOTween.To(widget, this.alphaOutTime, new TweenParms().Prop("color", destColor)).Play();
		}
		
		// FinishPlay marks completion and reparents back when the slide ends; the alpha tweens are
		// not part of the sequence.
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(FinishPlay));
		
		playAction.Append(HOTween.To(this.transform, this.outTime, new TweenParms().Prop("localPosition", destPos_).Ease(this.easeType)));
		playAction.Play();
	}
	
	public void OpenDirect(){
		this.transform.localPosition = destPos_;
		foreach(UIWidget widget in btnWidgets)
		{
			widget.alpha = 1;
		}
		ClosePanel();
		
	}
	
	public void FinishPlay(){
		isFinish_ = true;
		ClosePanel();
	}
	
	public void Finish()
	{
		isFinish_ = true;
	}
	
	
	public bool IsFinish()
	{
		return isFinish_;
	}
	
	void OpenPanel()
	{
		if(!isPanelChange )
		return;
		
		// Toggling the object off and on after reparenting makes its disable and enable handlers
		// run under the new parent.
		HTUtility.WorldAssignParent(this.transform, panelTrans_);
		
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}
	
	void ClosePanel()
	{
		if(!isPanelChange )
		return;
		
		
		HTUtility.WorldAssignParent(this.transform, panelTrans_.parent);
		
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}
	
	public IEnumerator PlayRevertAnimation()
	{
		if(!isStart_)
			StartImpl();
		
		isFinish_ = false;
		
		OpenPanel();
		foreach(UIWidget widget in btnWidgets)
		{
			widget.alpha = 1;
		}
		yield return waitTurnCount; //keep the waiting time same with robbuttonanimationinside
		
		foreach(UIWidget widget in btnWidgets)
		{
			Color destColor = widget.color;
			destColor.a = 0;
			
			HOTween.To(widget, this.alphaOutTime, new TweenParms().Prop("color", destColor)).Play();
		}
		
		// The revert ends with Finish rather than FinishPlay, so the object stays under the
		// original parent.
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(Finish));
		
		playAction.Append(HOTween.To(this.transform, this.outTime, new TweenParms().Prop("localPosition", sourcePos_).Ease(this.easeType)));
		playAction.Play();
	}
}
