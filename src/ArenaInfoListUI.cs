/*
 * Builds the battle-log window. CreateListUI clones the given prefab and calls Init. Init adds one
 * row per record from ArenaManager, lays out the grid and sets the title and close text.
 */
using UnityEngine;
using MiniJson;

public class ArenaInfoListUI : UIRootComponent 
{
    public GameObject preItem;
    public UIGrid container;
    public Transform titleTrans;
    public Transform closeTrans;

    public ArenaInfoListUI()
	{
	    
	}

	public static ArenaInfoListUI CreateListUI(GameObject preArenaInfoObj) 
	{
		GameObject obj = (GameObject)GameObject.Instantiate(preArenaInfoObj);
		
		ArenaInfoListUI rankListUI = obj.GetComponent<ArenaInfoListUI>();
		rankListUI.Init();

		return rankListUI;
	}
	
	public void Init()
	{
	    ArenaInfo[] arenaInfos = ArenaManager.GetInstance().GetArenaInfoList();
	    // Rows are created in reverse of the manager's comparer order. Reposition then lays them
	    // out once all rows exist.
	    for (int i = arenaInfos.Length - 1; i >= 0; i--)
	    {
	        AreaInfoListItemController controller = AreaInfoListItemController.Create(preItem, arenaInfos[i], container.gameObject);
	    }
	    container.Reposition();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_info_title), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_button_close), closeTrans);
	}

    public void OnConfirm()
    {
        EndWithMask();
    }
}
