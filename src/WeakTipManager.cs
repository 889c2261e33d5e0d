/*
 * Queues short notices and shows them one at a time. The notices cover currency and point changes,
 * item and fragment changes, and plain text tips. Every Add or Dec method enqueues a WeakTip and
 * calls Display, which starts a chain only when nothing is showing. Each tip controller it creates
 * is given NextTipCallback. When called, that callback shows the next queued tip, or clears
 * isDisplay_ once the queue is empty. isFishState_ decides which controller shows item notices.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeakTipManager : MonoBehaviour
{
    private static WeakTipManager instance_;

    /// <summary>
    /// True from Display until the queue is drained. It is public, so writes from outside change
    /// whether Display starts a new chain.
    /// </summary>
    public bool isDisplay_ = false;
    /// <summary>
    /// Read when an item tip is dequeued, not when it is queued.
    /// </summary>
    private bool isFishState_ = false;

    Queue<WeakTip> currentQueue_ = new Queue<WeakTip>();

    /// <summary>
    /// Logs a second instance as an error, but the newest one still becomes the static instance.
    /// </summary>
    private void Awake()
    {
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    public static WeakTipManager GetInstance()
    {
        return instance_;
    }

    /// <summary>
    /// Empties the queue and resets the flag so the next Add starts a new chain. A tip already on
    /// screen that calls back finds the queue empty.
    /// </summary>
    public void Clear()
    {
        currentQueue_.Clear();
        isDisplay_ = false;
    }

    public void SetIsFishState(bool isFishState)
    {
        isFishState_ = isFishState;
    }


    /// <summary>
    /// The guard keeps one chain running at a time. null is passed because NextTipCallback ignores
    /// its argument.
    /// </summary>
    protected void Display()
    {
        if (isDisplay_)
        {
            return;
        }

        isDisplay_ = true;

        NextTipCallback(null);
    }

    /// <summary>
    /// Every Add or Dec method follows this pattern: queue a tip of the matching type, then make
    /// sure display is running.
    /// </summary>
    public void AddCoin(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddCoin));
        Display();
    }

    public void AddMoney(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddMoney));
        Display();
    }

    public void AddFriendshipPoint(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddFriendshipPoint));
        Display();
    }

    public void DecFriendshipPoint(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.DecFriendshipPoint));
        Display();
    }

    public void AddPhysicalPower(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddEng));
        Display();
    }

    public void AddScore(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddScore));
        Display();
    }

    public void AddFame(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddFame));
        Display();
    }

    public void AddFameCoin(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddFameCoin));
        Display();
    }

    public void DecCoin(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.DecCoin));
        Display();
    }

    public void DecMoney(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.DecMoney));
        Display();
    }

    public void DecPhysicalPower(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.DecEng));
        Display();
    }

    public void DecScore(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.CostScore));
        Display();
    }

    public void DecFame(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.CostFame));
        Display();
    }

    public void DecFameCoin(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.DecFameCoin));
        Display();
    }

    public void AddPirateCoin(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.AddPirateCoin));
        Display();
    }

    public void DecPirateCoin(int val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.DecPirateCoin));
        Display();
    }

    public void AddTipMessage(string val)
    {
        AddTip(new WeakTip(val, WeakTip.WeakType.Tip));
        Display();
    }

    public void AddKnapsackItem(KnapsackItem k)
    {
        AddTip(new WeakTip(k, WeakTip.WeakType.AddKnapsackItem));
        Display();
    }

    /// <summary>
    /// Queues with the DecKnapsackItem type, so it is shown like other knapsack item notices.
    /// </summary>
    public void DecKnapsackItem(KnapsackItem k)
    {
        AddTip(new WeakTip(k, WeakTip.WeakType.DecKnapsackItem));
        Display();
    }

    public void AddFragmentKnapsackItem(KnapsackItem k)
    {
        AddTip(new WeakTip(k, WeakTip.WeakType.AddFragment));
        Display();
    }

    public void DecFragmentKnapsackItem(KnapsackItem k)
    {
        AddTip(new WeakTip(k, WeakTip.WeakType.DecFragment));
        Display();
    }

    /// <summary>
    /// Empty queue ends the chain. Tip uses WeakTipController; fragment types use
    /// KnapsackTipController; item types use the fish or normal controller; all other types use
    /// CurrencyTipController.
    /// </summary>
    public void NextTipCallback(GameObject go)
    {
        if (currentQueue_.Count <= 0)
        {
            isDisplay_ = false;
            return;
        }

        WeakTip value = currentQueue_.Dequeue();

        if (value.GetWeakType() == WeakTip.WeakType.Tip)
        {
            WeakTipController.Create(value.GetDesc(), new SystemDelegate.GoDelegate(NextTipCallback));
        }
        else if (value.GetWeakType() == WeakTip.WeakType.AddFragment || 
                 value.GetWeakType() == WeakTip.WeakType.DecFragment)
        {
            KnapsackTipController.Create(value, new SystemDelegate.GoDelegate(NextTipCallback));
        }
        else if (value.GetWeakType() == WeakTip.WeakType.AddKnapsackItem ||
                 value.GetWeakType() == WeakTip.WeakType.DecKnapsackItem)
        {
            if (isFishState_)
            {
                FishKnapsackTipController.CreateFish(value, new SystemDelegate.GoDelegate(NextTipCallback));
            }
            else
            {
                KnapsackTipController.Create(value, new SystemDelegate.GoDelegate(NextTipCallback));
            }
           
        }
        else
        {
            CurrencyTipController.Create(value, new SystemDelegate.GoDelegate(NextTipCallback));
        }
    }

    protected void AddTip(WeakTip tip)
    {
        currentQueue_.Enqueue(tip);
    }
}
