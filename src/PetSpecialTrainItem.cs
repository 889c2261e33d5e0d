/*
 * Training result row extending PetTrainItem. It shows the last training's change per attribute
 * and marks attributes whose total reaches the cap for the pet's star level. It also writes each
 * total back into the pet's info.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class PetSpecialTrainItem : PetTrainItem {
    public UILabel[] fullLabels;
    public GameObject[] arrows;
    private MyPetInfo myPetInfo_;
    public static PetSpecialTrainItem Create(GameObject preObj, PetTraining petTraining, MyPetInfo myPetInfo, GameObject parent) {
        GameObject gameObj = GameObject.Instantiate(preObj) as GameObject;
        NGUIUtility.SetParent(gameObj, parent);
        PetSpecialTrainItem script = gameObj.GetComponent<PetSpecialTrainItem>();
        script.Init(petTraining, myPetInfo);
        return script;
    }
    public void Init(PetTraining petTraining, MyPetInfo myPetInfo) {
        base.Init(petTraining);
        myPetInfo_ = myPetInfo;
        titleLabel.text = LanguageManager.GetInstance().GetText("dialog_pet_train_last_result");
        SetIsFull();
    }
    
    /// <summary>
    /// Totals are the current plus the trained value per attribute, e.g. current 40 and trained 5
    /// give 45. An attribute present in only one map keeps its own value.
    /// </summary>
    private void SetIsFull() {
        Dictionary<PetAttribute, int> result = new Dictionary<PetAttribute, int>();
        foreach (KeyValuePair<PetAttribute, int> pair in petTraining_.GetCurProp()) {
            if (result.ContainsKey(pair.Key)) {
                result[pair.Key] += pair.Value;
            }
            else{
                result.Add(pair.Key, pair.Value);
            }
        }
        foreach (KeyValuePair<PetAttribute, int> pair in petTraining_.GetTrainProp()) {
            if (result.ContainsKey(pair.Key)) {
                result[pair.Key] += pair.Value;
            }
            else{
                result.Add(pair.Key, pair.Value);
            }
        }
        
        int index = 0;
        foreach (KeyValuePair<PetAttribute, int> pair in petTraining_.GetTrainProp()) {
            // Each change is shown in brackets. For example, (5) uses the add color, while (0) and
            // (-3) use the other color.
            propAddNum[index].text = "(" + pair.Value + ")";
            if (pair.Value <= 0) {
                propAddNum[index].color = minueColor_;
            }
            else{
                propAddNum[index].color = addColor_;
            }
            ++index;
        }
        
        // Hides as many arrows as there are full labels, so arrows needs at least that many
        // entries.
        for (int i = 0; i < fullLabels.Length; ++i) {
            NGUITools.SetActive(arrows[i].gameObject, false);
        }
        
        index = 0;
        // Rows follow the enumeration order of result, so fullLabels and arrows each need an entry
        // per attribute.
        foreach (KeyValuePair<PetAttribute, int> pair in result) {
            PetTrainInfo info = PetManager.GetInstance().GetPetTrainInfo(myPetInfo_.GetStar(), pair.Key);
            NGUITools.SetActive(arrows[index].gameObject, true);
            NGUITools.SetActive(fullLabels[index].gameObject, false);
            // A row is marked full only on an exact match with the cap. With a cap of 50 the label
            // shows at 50, not at 49.
            if (info.GetCanAddAttrMax() == pair.Value) {
                NGUITools.SetActive(fullLabels[index].gameObject, true);
                fullLabels[index].text = LanguageManager.GetInstance().GetText("dialog_pet_train_full");
            }
            // Changes the shared pet info and clamps values below zero, so a total of -2 is stored
            // as 0.
            myPetInfo_.SetPropTrain(pair.Key, Mathf.Max(pair.Value, 0));
            ++index;
        }
    }
}
