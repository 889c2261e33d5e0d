/*
 * Shows the society log as a grid of text rows and rebuilds the rows whenever SocietyManager
 * raises its log event. It subscribes in Awake and unsubscribes in OnDestroy, keying both calls by
 * this instance's id. Each rebuild reads the queue held by SocietyLogInfo, turns every entry into
 * text with GetDesc, and clones the hidden row template for each non-empty line. A quit event only
 * clears the rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SocietyLogController : MonoBehaviour
{
	public GameObject preLogItem;
    public UIGrid container;
	public GameObject contentObj;
	public GameObject nodataObj;
	public UILabel nodataLabel;

	/// <summary>
	/// Holds the rows this controller created, so the next rebuild or a quit can remove them.
	/// </summary>
	List<GameObject> logItemObjs = new List<GameObject>();

    private void Awake()
    {
        // The instance id string is the key that lets OnDestroy remove exactly these listeners.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_GET_LOG_SUCCESS_EVENT", new CSharpEventCallback(OnPostGetLog), GetInstanceID().ToString());		
        SocietyManager.GetInstance().AddEventListener("SOCIETY_QUIT_SUCCESS_EVENT", new CSharpEventCallback(OnQuitEventHandler), GetInstanceID().ToString());

		NGUIUtility.SafeSetLabelText(nodataLabel, LanguageManager.GetInstance().GetText("dialog_no_data_info"));
        // The template row stays inactive, and each clone is activated only after its text is set.
        preLogItem.SetActive(false);
    }

    void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_GET_LOG_SUCCESS_EVENT", GetInstanceID().ToString());		
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_QUIT_SUCCESS_EVENT", GetInstanceID().ToString());
    }

    void OnPostGetLog()
    {
		for(int i = 0; i < logItemObjs.Count; ++i)
		{
			// DestroyImmediate removes the old rows before the grid is repositioned at the end of
			// this method, because a deferred Destroy would still leave them among the grid's
			// children.
			DestroyImmediate(logItemObjs[i]);
		}
		logItemObjs.Clear();

        SocietyLogInfo info = SocietyManager.GetInstance().GetSocietyLogInfo();
        Queue<JsonValue> queueMsg = info.GetLogs();
		// The queue is copied into an array so that it can be walked by index from back to front
		// without changing it.
		JsonValue[] msgs = new JsonValue[queueMsg.Count];
		queueMsg.CopyTo(msgs, 0);	

		// The no-data object depends only on whether the queue is empty, not on how many rows are
		// actually produced.
		if(msgs.Length == 0)
		{
			nodataObj.SetActive(true);
		}
		else
		{
			nodataObj.SetActive(false);
		}

        // Walks from the newest entry, at the back of the queue, to the oldest. Null entries and
        // entries whose type gives no text are skipped.
        for (int i = msgs.Length - 1; i >= 0; i--)
        {
            JsonValue msg = msgs[i];
			if (msg.IsNull())
			{
				continue;
			}

			string desc = info.GetDesc(msg);
			if (string.IsNullOrEmpty(desc))
			{
				continue;
			}

			GameObject go = NGUITools.AddChild(container.gameObject, preLogItem);
			string contentObjName = contentObj.name;
			// The text label is found in each clone by the name of the contentObj reference.
			Transform tran = go.transform.Find(contentObjName);
            UILabel l = tran.GetComponent<UILabel>();
			l.text = desc;

			go.SetActive(true);
			// Each row is named after its index in the queue.
			go.name = i.ToString();
			logItemObjs.Add(go);
        }

		container.repositionNow = true;
    }

    void OnQuitEventHandler()
    {
		for(int i = 0; i < logItemObjs.Count; ++i)
		{
			Destroy(logItemObjs[i]);
		}
		logItemObjs.Clear();
    }
}
