/*
 * Stores skill actions keyed by turn, built from a JSON array in the constructor, and answers
 * whether a turn has an action and which one it is. ToJson writes the stored actions back out as a
 * JSON array.
 */
using System;
using System.Collections.Generic;
using MiniJson;

public class TBActionPlayer
{
    private int attackRemainTurn_;
    //skillId,actionId
    private Dictionary<int, TBSkillAction> turnToActionMap_ = new Dictionary<int, TBSkillAction>();
	public TBActionPlayer(JsonValue skillActionsJson) 
	{
		if(skillActionsJson != null)
		{
			for(int i = 0; i<skillActionsJson.GetLength();i++)
			{
	            JsonValue actionJson = skillActionsJson.Get(i);
	            TBSkillAction action = new TBSkillAction(actionJson);
	            PutAction(action);
	        }
        }
    }

    public void PutAction( TBSkillAction skillAction)
    {
        TBSkillAction action = null;
        // Only the first action for a turn is kept; a later action with the same turn is logged
        // and dropped.
        if (turnToActionMap_.TryGetValue(skillAction.GetTurn(),out action))
        {
            BJDebug.Log("put skill action error");
            return;
        }
        action = skillAction;
        turnToActionMap_[skillAction.GetTurn()] = action;
    }

    public TBSkillAction GetAction(int turn)
    {
        TBSkillAction action = null;
        turnToActionMap_.TryGetValue(turn, out action);
        return action;
    }

    public bool IsAction(int turn)
    {
        return turnToActionMap_.ContainsKey(turn);
    }

    public JsonValue ToJson()
    {
        JsonValue json = JsonValue.Array();
        // Output order follows Dictionary enumeration, so it need not match turn order.
        foreach (TBSkillAction action in turnToActionMap_.Values)
        {
            json.Add(action.ToJson());
        }
        return json;
    }
}
