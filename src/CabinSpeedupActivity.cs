/*
 * Speeds up one cabin's build or upgrade by asking the server to finish it at once. This is free
 * when little time is left and otherwise follows a money confirmation. The request sends the cabin
 * index. On success the response's currency is applied, the end time is set to now and
 * CabinManager.BuildFinished completes the build, followed by the coin capacity update and the
 * success callback. Both entry points first recheck that the cabin is not already working.
 */
using UnityEngine;

public class CabinSpeedupActivity
{
	public delegate void Voidelegate(); 
	
    private static string MONEY_NOTIFY_KEY = "CabinSpeedUp";

    public CabinSpeedupActivity(CabinInfo cabinInfo, SystemDelegate.VoidDelegate successCallback)
    {
        cabinInfo_ = cabinInfo;
        successCallback_ = successCallback; 
    }

    public void ShowSpeedUpDialog()
    {
		if (!IsPermitSpeedUp())
        {
            return; 
        }
        if (IsFreeSpeedUp())
        {
           OnRequest();
        }
        else
        {

			UIMoneyConfirmController moneyController = UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, OnBuildingSpeedUp, null, string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_speedup"), GetBuildingSpeedupMoney())); 
			if (GuideManager.GetInstance().IsWorking() && moneyController != null)
			{
				NavigatorManager.GetInstance().PushUI(moneyController.gameObject);
			}
        }


    }

	/// <summary>
	/// The cost comes from the remaining time, and a build already past its end time costs 0.
	/// </summary>
	private int GetBuildingSpeedupMoney()
	{		
		long leftTime = (cabinInfo_.GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime());
		if (leftTime < 0)
		{
			return 0; 
		}
		return GlobalConfig.GetSpeedupMoneyCost(leftTime);
	}

	private bool IsPermitSpeedUp()
	{
		if (cabinInfo_.IsWorking())
		{
			return false; 
		}
		return true; 
	}
	private bool IsFreeSpeedUp()
	{
		if (cabinInfo_.IsWorking())
		{
			return false; 
		}
		// Free when the remaining time is at or below MinSpeedUpTime, which includes builds
		// already past their end time.
		if ((cabinInfo_.GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime()) <= GlobalConfigManager.MinSpeedUpTime)
		{
			return true; 
		}
		return false; 
	}

    void OnBuildingSpeedUp(GameObject target)
    {
		if (!IsPermitSpeedUp())
		{
			return; 
		}
        if (IsFreeSpeedUp())
        {
           OnRequest();
        }
        else
        {  
			// A zero cost, from a build already past its end time, stops here without a request;
			// if money is short, a tip is shown instead.
			int cost = GetBuildingSpeedupMoney();  				
			if (cost == 0)
			{
				return ;
			}		
            if (!PlayerInfo.GetInstance().IsMoneyEnough(cost))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                return;
            }
			OnRequest();
        }

    }

    private void OnRequest()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SPEEDUP_CABIN, OnBuildingSpeedUpSuccess);
        command.AddField("index", cabinInfo_.GetIndex());
        SocketManager.GetInstance().Send(command);
    }

    void OnBuildingSpeedUpSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);

        cabinInfo_.SetBuildEndTime((int)GameManager.GetInstance().GetCurrentTime());
        CabinManager.GetInstance().BuildFinished(cabinInfo_);
		PlayerManager.GetInstance().CalCoinCapacity(); 
        if (successCallback_ != null)
        {
            successCallback_(); 
        }
		// The crystal red tip is reset only when the cabin's level unlocks crystal slots.
		int crystalNum = GlobalConfigManager.GetCrystalSlotUnlockNum(cabinInfo_.GetLevel());
		if(crystalNum != 0)
		{
			RedTipManager.GetInstance().ResetCrystalRed();
		}

    }

    private CabinInfo cabinInfo_;
    private SystemDelegate.VoidDelegate successCallback_; 
}
