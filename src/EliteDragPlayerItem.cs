/*
 * Fills one player row for an ability: the name with its star rating, the player icon and the
 * level number, using prefab children wired in the inspector.
 */
using UnityEngine;

public class EliteDragPlayerItem : MonoBehaviour {

	public Transform iconTrans;
	public Transform nameTrans;
	public UILabel levelTxt;

	public static EliteDragPlayerItem Create(GameObject prePlayerItem,Transform parent, AbilityInfo abilityInfo)
	{
		GameObject obj = HTUtility.BuildPrefab(prePlayerItem, parent);
		EliteDragPlayerItem item = obj.GetComponent<EliteDragPlayerItem>();
		item.Init(abilityInfo);
		return item;
	}

	public void Init(AbilityInfo abilityInfo)
	{
		// Story enemies get enemy-style name rendering; every other info type is drawn as a
		// friendly player.
		bool isEnemy = (abilityInfo.GetInfoType() == AbilityInfoType.storyEnemy);
		NameIconHelper NameIconHelper = new NameIconHelper();
		NameIconHelper.SetName(abilityInfo.GetName(),abilityInfo.GetStar(), nameTrans, isEnemy);
		NGUIUtility.SetPlayerIcon(iconTrans, abilityInfo.GetIcon(), false);
		levelTxt.text = abilityInfo.GetLevel().ToString();
	}
}
