/*
 * Base behaviour for pet pages. It subscribes to PET_PAGE_REFRESH for its lifetime, remembers the
 * pet last shown, and hands that pet to a parent callback or a bool callback on request.
 * Subclasses that override Awake or OnDestroy must call the base method to keep the subscription
 * paired.
 */
using UnityEngine;

public class PetBasicPage : MonoBehaviour
{
    public delegate void PetBasicCallBack(MyPetInfo info);
    public const string REFRESH_EVENT = "PET_PAGE_REFRESH";

    protected MyPetInfo petInfo_;
    protected PetBasicCallBack call_;
    protected SystemDelegate.BoolDelegate activeCall_;

    public virtual void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener(REFRESH_EVENT, EventRefresh);
    }

    public virtual void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener(REFRESH_EVENT, EventRefresh);
    }

    protected void EventRefresh()
    {
        // A refresh broadcast redraws only pages that are active and have already shown a pet.
        if (NGUITools.GetActive(gameObject) == false)
        {
            return;
        }
        if (petInfo_ == null)
        {
            return;
        }
        SetPetActive(true);
        Refresh(petInfo_);
    }

    public virtual void Refresh(MyPetInfo info)
    {
        // The pet is looked up again by ID from PetManager instead of keeping the argument, so the
        // page holds the manager's current instance.
        petInfo_ = PetManager.GetInstance().GetPet(info.GetID());
        NGUITools.SetActive(gameObject, true);
    }

    public virtual void SetParentCall(PetBasicCallBack call)
    {
        call_ = call;
    }

    public virtual void SetActiveCall(SystemDelegate.BoolDelegate call)
    {
        activeCall_ = call;
    }

    public virtual void ExecuteParentCall()
    {
        if (call_ != null)
        {
            call_(petInfo_);
        }
    }

    public void SetPetActive(bool val)
    {
        if (activeCall_ != null)
        {
            activeCall_(val);
        }
    }
}
