/*
 * Builds one row of a training result list from a PetTraining record. Create clones a prefab under
 * a parent, and Init fills the title, the current values and the trained changes.
 */
using UnityEngine;

public class PetTrainItem : MonoBehaviour
{
	//训练条目对象
	public PetTraining petTraining_;

	public UILabel titleLabel;
	public UILabel[] propTitles;
	public UILabel[] propNum;
	public UILabel[] propAddNum;
	// 明显的颜色区分
	public Color addColor_;
	public Color minueColor_;

    static string FORMAT = "{0} :";
    public static PetTrainItem Create(GameObject preObj, PetTraining petTraining, GameObject parent)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(preObj);
		NGUIUtility.SetParent(obj, parent);
		PetTrainItem control =   obj.GetComponent<PetTrainItem>();
		control.Init (petTraining);
		return control;
	}
	// 初始化一个训练条目
	public virtual void Init(PetTraining petTraining)
	{
		petTraining_ = petTraining;
		InitData();
	}
	
	private void InitData()
	{
		// 成功与否的标题描述
		string temp = string.Format(LanguageManager.GetInstance().GetText("dialog_the_train_tiem"), petTraining_.GetIndex());
		// The title is the numbered training, followed by a saved or given-up note.
		if(petTraining_.GetIsSuccess())
		{
			temp += LanguageManager.GetInstance().GetText("dialog_pet_train_save");
		}
		else
		{
			temp += LanguageManager.GetInstance().GetText("dialog_pet_train_give_up");
		}
		titleLabel.text = temp;
		int i = 0;

		// 设置属性
		foreach(var item in petTraining_.GetCurProp())
		{
			propTitles[i].text =string.Format(FORMAT, GlobalConfig.GetPetPropByType((int)(item.Key)));
			propNum[i].text = item.Value.ToString();
			i++;
		}

		i = 0;
		foreach(var item in petTraining_.GetTrainProp())
		{
			propAddNum[i].text = "("+item.Value.ToString()+")";
			// Zero and negative changes both get minueColor_; only gains above 0 get addColor_.
			if(item.Value <= 0)
			{
				propAddNum[i].color = minueColor_;
			}
			else
			{
				propAddNum[i].color = addColor_;
			}
			i++;
		}
		
		
	}
}
