/*
 * Drives one opponent row in the arena list. Create clones a template object, activates it and
 * parents it under the list. It shifts the clone along z with -1.0f and then fills it through
 * Init. Init stores the rank data and the list callback, then sets the attack-button text, the
 * rank line, and the name, icon, level and fame labels. Pressing attack calls OnBattle, which
 * hands this row to the callback so the listener can read GetEnemyData.
 */
using UnityEngine;
using MiniJson;

public class ArenaEnemyItemController : ListItemController
{
    private const string GUI_PATH = "GUI/Warfare/ArenaEnemyItem";
	/// <summary>
	/// Filled as label then rank, e.g. "Rank: 57".
	/// </summary>
	private const string RANK_SIGN = "{0}: {1}";

    public UILabel rankLabel_;
    public Transform levelTxt_;
    public Transform battleBtnLabel_;
    public Transform nameTxt_;
    public Transform icon_;
    public UILabel fameTxt_;
	
	private ArenaRankData enemyData_;
	
	public ArenaEnemyItemController()
	{
	    
	}

	public static ArenaEnemyItemController Create(ArenaRankData enemyData, ListDelegate callback, GameObject parent, GameObject preObj)
	{
		GameObject obj = GameObject.Instantiate(preObj) as GameObject;
		obj.SetActive(true);
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);
	    ArenaEnemyItemController enemyItemController = obj.GetComponent<ArenaEnemyItemController>();
	    enemyItemController.Init(enemyData, callback);
	    return enemyItemController;
	}
	
	/// <summary>
	/// Passes the row itself rather than its data, so the receiver fetches the opponent through
	/// GetEnemyData. A null callback makes the press a no-op.
	/// </summary>
	public void OnBattle()
	{
	    if (callback_ == null)
	    {
	        return;
	    }
	    callback_((this));
	}

	public ArenaRankData GetEnemyData()
	{
	    return enemyData_;
	}

	private void Init(ArenaRankData enemyData, ListDelegate callback)
	{
	    enemyData_ = enemyData;
	    callback_ = callback;

	    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LocalKeyConsts.arena_btn_attack), battleBtnLabel_);

		rankLabel_.text = string.Format(RANK_SIGN, LanguageManager.GetInstance().GetText("basic_rank"), GetRankStr(enemyData_.rank_));
		
	    RefreshInfo();
	}

	private void RefreshInfo()
	{
	    NameIconHelper nameIconHelper = NameIconHelper.GetInstance();
	    nameIconHelper.SetName(enemyData_.name_, enemyData_.nobility_, nameTxt_, false);
	    NGUIUtility.SetPlayerIcon(icon_, enemyData_.icon_, false);
	    NGUIUtility.SetLabelText(enemyData_.level_.ToString(), levelTxt_);
        // The fame number gets a leading space before it is placed into the localized format
        // string.
        NGUIUtility.SafeSetLabelText(fameTxt_, string.Format(LanguageManager.GetInstance().GetText(LocalKeyConsts.rank_rob_fame_name), " " + enemyData_.fame_.ToString()));
	}
	
	/// <summary>
	/// A rank of 0 shows as "9999+". Any other value, including negatives, prints as the number,
	/// e.g. 57 gives "57".
	/// </summary>
	private string GetRankStr(int rank)
	{
	    if (rank == 0)
	    {
	        return "9999+";
	    }
	    return rank + string.Empty;
	}
}
