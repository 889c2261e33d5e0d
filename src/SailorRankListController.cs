/*
 * Popup listing sailor rankings. Create instantiates the panel from Resources and calls Init,
 * which sets the localized title and close text, builds a sailor-type RankListContainer and passes
 * it the ranking JSON already cached in SailorManager. No request is made here, and OnConfirm
 * closes the panel.
 */
using UnityEngine;

public class SailorRankListController : UIRootComponent
{
    public Transform title_;
    public Transform closeButtonTrans;
	public GameObject preRankListContainer;
	public GameObject rankListParent;
	private RankListContainer rankListContainer_;
	private static string kSplitStr = ".";

    public static SailorRankListController Create()
    {
        // The panel prefab must carry a SailorRankListController on its root, or the component
        // lookup returns null and Init fails.
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("GUI/Sailor/SailorRankListPanel"));
        SailorRankListController controller = go.GetComponent<SailorRankListController>();
        controller.Init();
        return controller;
    }

	public void Init()
	{
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dailog_sailor_rank_title"), title_);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeButtonTrans);

		rankListContainer_ = RankListContainer.Create(preRankListContainer, rankListParent, RankType.sailor);
		// Passes whatever LoadSailorRank last stored, which is null after Clear or before any rank
		// has loaded.
		OnFetchRanks(SailorManager.GetInstance().GetSailorRanksJson());
	}

	private void OnFetchRanks(MiniJson.JsonValue json)
	{
		rankListContainer_.FetchRanks(json);
	}

    public void OnConfirm()
    {
        // Closing is handed to the base component's EndWithMask.
        EndWithMask();
    }
}
