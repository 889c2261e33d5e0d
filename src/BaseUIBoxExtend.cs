/*
 * Animates a side box between an extended and a collapsed layout using HOTween. ScaleTo saves the
 * current world positions of the wheel and the box and hides the listed labels. It then slides the
 * wheel to its target point, moves the box and flattens it, and spins the rest wheel. ScaleFrom
 * plays the same steps in reverse, using the saved positions, and shows the labels again once the
 * 0.6 second tweens have run. ScaleFrom depends on ScaleTo having run first, because the origin
 * positions are only saved there.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BaseUIBoxExtend : MonoBehaviour 
{
    private const string EASE_TYPE = "easeInOutCirc";//缓和类型
    /// <summary>
    /// Shared duration for the wheel move, the wheel spin and the label delay; the two box sequence
    /// steps, 0.4 and 0.2, add up to the same time.
    /// </summary>
    private const float TIME = 0.6f;//时间
    public GameObject rightWheelObj;//停驻轮
    public GameObject boxRightWheelObj;
    public GameObject boxRightWheelPointObj;
    public GameObject boxRightObj;//右
    public GameObject boxRightPointObj;
    public GameObject[] hideLabelObj;//a list of UI elements

    private Vector3 orginPos_;
    private Vector3 orginBoxRightPos_;
    private bool isScale_ = true;

    private void Start()
    {
    }

    public void OnBoxExtend()
    {
        
    }

    private void ScaleTo()
    {
        //存储原来的位置
        orginPos_ = boxRightWheelObj.transform.position; 
        orginBoxRightPos_ = boxRightObj.transform.position;
        
        HideLabels();
        
        HOTween.To(boxRightWheelObj.transform, TIME, new TweenParms().Prop("position", boxRightWheelPointObj.transform.position)).Play();
        
        Sequence sequence = new Sequence();
        sequence.Append(HOTween.To(boxRightObj.transform, 0.4f, new TweenParms().Prop("position", boxRightPointObj.transform.position)));
        // Scaling x to 0 collapses the box to a thin vertical strip, and because both tweens are
        // appended to one Sequence this starts only after the 0.4 second move has finished.
        sequence.Append(HOTween.To(boxRightObj.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 1 , 1))));
        sequence.Play();
        
        // From starts the rotation at 720 degrees on z and animates back to the current rotation,
        // giving two full turns that end where the wheel started.
        HOTween.From(rightWheelObj.transform, TIME, new TweenParms().Prop("rotation", new Vector3(0, 0, 720))).Play();
    }

    private void ScaleFrom()
    {
        //所有被隐藏的label都要显示出来
        StartCoroutine(ShowLabels(TIME));
        HOTween.To(boxRightWheelObj.transform, TIME, new TweenParms().Prop("position", orginPos_)).Play();
        
        Sequence sequence = new Sequence();
        // The steps run in the reverse of ScaleTo's order: the width is restored first, then the
        // box moves back to its saved position.
        sequence.Append(HOTween.To(boxRightObj.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 1 , 1))));
        sequence.Append(HOTween.To(boxRightObj.transform, 0.4f, new TweenParms().Prop("position", orginBoxRightPos_)));        
        sequence.Play();
        
        HOTween.From(rightWheelObj.transform, TIME, new TweenParms().Prop("rotation", new Vector3(0, 0, -720))).Play();
    }
    
    private void HideLabels()
    {
        //隐藏面板中的所有label
        for (int i = 0; i < hideLabelObj.Length; i++)
        {
            NGUITools.SetActive(hideLabelObj[i], false);
        }
    }
    
    private IEnumerator ShowLabels(float delta)
    {
        // Waiting the full tween time keeps the labels hidden until the box has finished
        // returning.
        yield return new WaitForSeconds(delta);

        int index = 0;
        while(index < hideLabelObj.Length)
        {
            NGUITools.SetActive(hideLabelObj[index], true);
            index++;
        }
    }
}
