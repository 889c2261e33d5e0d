/*
 * Holds one recipe unlock task, with its ID, target and current progress, loaded from one server
 * JSON entry.
 */
using UnityEngine;
public class MetallRecipeSource {

    public MetallRecipeSource() {
    }

    public void Load(MiniJson.JsonValue json) {
        id_ = json.Get("recipeTaskId").GetInt();
        targetValue_ = json.Get("targetValue").GetInt();
        curValue_ = json.Get("currentValue").GetInt();
    }

    private int id_;
    public int ID {
        get { return id_; }
        set { id_ = value; }
    }

    private int curValue_;
    public int CurValue {
        get { return curValue_; }
        set { curValue_ = value; }
    }

    private int targetValue_;
    public int TargetValue {
        get { return targetValue_; }
    }

    public bool UpdateTask(MetallRecipeSource source) {
        // Progress only moves forward and is capped at the target; for example current 2, incoming
        // 7 and target 5 give 5, and the method returns true.
        curValue_ = Mathf.Max(curValue_, source.CurValue);
        curValue_ = Mathf.Min(targetValue_, curValue_);

        return curValue_ == targetValue_;
    }
}
