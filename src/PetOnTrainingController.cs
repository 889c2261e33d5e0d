/*
 * Shows an animated list of pet training results from one JSON reply, followed by a summary row.
 * Create instantiates the panel prefab, and Init parses trainResult into a queue, builds the
 * summary from actualTrainResult, labels the progress bar and starts CreateItem. CreateItem is a
 * coroutine that dequeues one result per step, places its row, advances the slider and restarts
 * itself after moveSpace seconds. When the queue is empty it adds the summary row and shows the
 * retry and close buttons once the scroll tween ends. Touching the panel shortens both delays so
 * the remaining rows play almost at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using System;
using Holoville.HOTween;
using SystemDelegate;

public class PetOnTrainingController : UIComponent
{
    private const String GUI_PATH = "GUI/Pet/PetOnTrainingPanel";

    public GameObject prePetTrainItem;
    public GameObject preSpecialPetTrainItem;
    public UILabel titleLabel;
    public UILabel[] processNumLabels;
    public GameObject itemParentObj;
    public GameObject touchObj;
    public int normalSpace;
    public int specialSpace;
    public UISlider processSlider;
    public GameObject trainAgainObj;
    public UILabel trainAgainLabel;
    public GameObject closeObj;
    public GameObject touchEndObj;

    private MiniJson.JsonValue trainJson_;
    /// <summary>
    /// CreateItem consumes trainMap_, while trainListMap_ keeps every result for SetLastData.
    /// </summary>
    private Queue<PetTraining> trainMap_ = new Queue<PetTraining>();
    private List<PetTraining> trainListMap_ = new List<PetTraining>();
    private int totalCount_;
    /// <summary>
    /// 1-based number of the next row; it also drives the slider value and the scroll position.
    /// </summary>
    private int curIndex_ = 1;
    private bool isCurAniOver_ = true;
    private PetTraining lastPetTrain_;
    private MyPetInfo myPetInfo_;
    private bool isTouch_ = false;
    private SystemDelegate.VoidDelegate callback_ = null;
    /// <summary>
    /// Seconds between rows and the scroll tween length; OnTouchEnd shrinks both to 0.01.
    /// </summary>
    private float moveSpace = 0.5f;
    private float moveTime = 0.4f;

    public static PetOnTrainingController Create(MiniJson.JsonValue trainJson, MyPetInfo myPetInfo)
    {
        GameObject obj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GUI_PATH));
        PetOnTrainingController uiMain = obj.GetComponent<PetOnTrainingController>();
        uiMain.Init(trainJson, myPetInfo);
        return uiMain;
    }
    
    public void Init(MiniJson.JsonValue trainJson, MyPetInfo myPetInfo)
    {
        trainJson_ = trainJson;
        myPetInfo_ = myPetInfo;
        trainAgainLabel.text = LanguageManager.GetInstance().GetText("dialog_pet_train_again");

        RefreshLabel();

        processSlider.value = 0;
        SetData(trainJson_);
        SetProcessNum();

        NGUITools.SetActive(prePetTrainItem, true);
        NGUITools.SetActive(preSpecialPetTrainItem, true);
        touchObj.GetComponent<UIDragScrollView>().enabled = false;
        NGUITools.SetActive(trainAgainObj, false);
        NGUITools.SetActive(closeObj, false);
		NGUITools.SetActive(touchEndObj, true);
        // SetData must run before CreateItem, which consumes the queue, and before SetProcessNum,
        // which reads totalCount_.
        StartCoroutine(CreateItem());
    }

    public void SetCallBack(VoidDelegate callback)
    {
        callback_ = callback;
    }

    private void RefreshLabel()
    {
        titleLabel.text = LanguageManager.GetInstance().GetText("dialog_title_pet_on_training");
    }

    private void SetData(MiniJson.JsonValue trainJson)
    {
        MiniJson.JsonValue jsonArr = trainJson.Get("trainResult");

        for (int i = 0; i < jsonArr.GetLength(); i++)
        {
            MiniJson.JsonValue json = jsonArr.Get(i);
            PetTraining trainData = new PetTraining();
            trainData.Load(json);
            trainMap_.Enqueue(trainData);
            trainListMap_.Add(trainData);
        }

        totalCount_ = trainMap_.Count;

        SetLastData(trainJson);
    }

    /// <summary>
    /// The summary takes its current props from the first result only. Its train props are the sum
    /// of num per type in actualTrainResult, e.g. entries (ATTACK,5) and (ATTACK,3) give ATTACK 8.
    /// It gets index -1 and success true.
    /// </summary>
    private void SetLastData(MiniJson.JsonValue jsonData)
    {
        lastPetTrain_ = new PetTraining();

        int i = 0;
        Dictionary<PetAttribute, int> totalDic = new Dictionary<PetAttribute, int>();
        totalDic.Clear();

        foreach (PetTraining item in trainListMap_)
        {
            if (i == 0)
            {
                lastPetTrain_.SetCurProp(item.GetCurProp());

                break;
            }
            i++;
        }

        if(!jsonData.Get("actualTrainResult").IsNull())
        {
            MiniJson.JsonValue totalJson = jsonData.Get("actualTrainResult");
    
            for (int j = 0; j < totalJson.GetLength(); j++)
            {
                PetAttribute type = (PetAttribute)(totalJson.Get(j).Get("type").GetInt());
                int num = totalJson.Get(j).Get("num").GetInt();
                if (totalDic.ContainsKey(type))
                {
                    totalDic[type] = totalDic[type] + num;
                }
                else
                {
                    totalDic.Add(type, num);
                }
            }
        }
        
        lastPetTrain_.SetIndex(-1);
        lastPetTrain_.SetIsSuccess(true);
        lastPetTrain_.SetTrianProp(totalDic);
    }

    private IEnumerator CreateItem()
    {
        if (trainMap_.Count <= 0)
        {
            NGUITools.SetActive(prePetTrainItem, false);
            touchObj.GetComponent<UIDragScrollView>().enabled = true;
            NGUITools.SetActive(preSpecialPetTrainItem, true);
            PetSpecialTrainItem specialItem = PetSpecialTrainItem.Create(preSpecialPetTrainItem, lastPetTrain_, myPetInfo_, itemParentObj);
            NGUITools.SetActive(preSpecialPetTrainItem, false);

            Vector3 spcialVc = specialItem.transform.localPosition;
            // After n rows curIndex_ is n+1, so y = (n-1)*-normalSpace - specialSpace. E.g. n=3,
            // normalSpace 100 and specialSpace 150 give -350.
            spcialVc.y = (curIndex_ - 2) * -normalSpace - specialSpace;
            specialItem.transform.localPosition = spcialVc;

            spcialVc = itemParentObj.transform.localPosition;
            spcialVc.y += specialSpace;
            // The whole list scrolls up by specialSpace, and OnLastComplete shows the end buttons
            // only after this tween finishes.
            HOTween.To(itemParentObj.transform, moveTime, new TweenParms().Prop("localPosition", spcialVc).OnComplete(OnLastComplete)).Play();

            yield break;
        }

        PetTraining petTraining = trainMap_.Dequeue();

        PetTrainItem item = PetTrainItem.Create(prePetTrainItem, petTraining, itemParentObj);
        Vector3 vc = item.transform.localPosition;
        // Row k sits at (k-1)*-normalSpace. From the fifth row on, the parent scrolls up one row
        // per item so the newest row stays in view.
        vc.y = (curIndex_ - 1) * -normalSpace;
        item.transform.localPosition = vc;
        if (curIndex_ > 4)
        {
            vc = itemParentObj.transform.localPosition;
            vc.y += normalSpace;
            HOTween.To(itemParentObj.transform, moveTime, new TweenParms().Prop("localPosition", vc)).Play();
        }

        // Computed before the increment, so row k of totalCount_ sets k/totalCount_ and the last
        // row reaches 1.
        processSlider.value = curIndex_ * 1.0f / totalCount_;
        curIndex_ += 1;

        yield return new WaitForSeconds(moveSpace);

        // Starts a fresh coroutine rather than looping, so the next step picks up a shortened
        // moveSpace after a touch.
        StartCoroutine(CreateItem());
    }

    private void OnLastComplete()
    {
        NGUITools.SetActive(trainAgainObj, true);
        NGUITools.SetActive(closeObj, true);
        NGUITools.SetActive(touchEndObj, false);
    }

    /// <summary>
    /// Ends the panel without broadcasting or running the callback, unlike OnClose.
    /// </summary>
    public void OnTrainAgain()
    {
        End();
    }

    /// <summary>
    /// Labels are evenly spaced from 0 using integer division. E.g. 10 results and 3 labels give a
    /// step of 10/2 = 5, so 0, 5, 10; 7 results give 0, 3, 6.
    /// </summary>
    private void SetProcessNum()
    {
        for (int i = 0; i < processNumLabels.Length; i++)
        {
            int num = totalCount_ / (processNumLabels.Length - 1) * i;
            processNumLabels[i].text = num.ToString();
        }
    }
    /// <summary>
    /// Speeds up the remaining rows by cutting both the row delay and the tween time to 0.01
    /// seconds.
    /// </summary>
    public void OnTouchEnd()
    {
        if (isTouch_)
        {
            return;
        }

        moveTime = 0.01f;
        moveSpace = 0.01f;
    }
    /// <summary>
    /// Broadcasts PET_PAGE_REFRESH before ending, then runs the callback if one was set.
    /// </summary>
    public void OnClose()
    {
        EventNotificationCenter.GetInstance().Broadcast("PET_PAGE_REFRESH");
        End();
        if (callback_ != null)
            callback_();
    }
}
