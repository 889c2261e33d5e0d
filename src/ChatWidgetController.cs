/*
 * Spawns the chat button panel from a Resources prefab and places it in one of four corners.
 * Create instantiates the prefab and stores the corner code. Start runs afterwards and mirrors the
 * inspector-set leftUpX/leftUpY offset into the chosen corner. OnChat opens the chat dialog.
 */
using UnityEngine;

public class ChatWidgetController : MonoBehaviour 
{
	private const string GUI_PATH = "GUI/Chat/ChatWidgetPanel";
	
	public const int LEFT_UP = 0;
	public const int RIGHT_UP = 1;
	public const int RIGHT_DOWN = 2;
	public const int LEFT_DOWN = 3;
	
	public int leftUpX;
	public int leftUpY;
	
	public Transform targetTrans;
	public Transform chatBtnObj;
	
	private int direction_;
	
	public static ChatWidgetController Create(int direction)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH) as GameObject);
		ChatWidgetController component = obj.GetComponent<ChatWidgetController>();
		component.Init(direction);
		return component;
	}
	
	public void Init(int direction)
	{
		direction_ = direction;
	}
	
	public void Start()
	{
        // While a guide is running, the button's collider is disabled so taps cannot open chat.
        if(GuideManager.GetInstance().IsWorking())
            chatBtnObj.transform.GetComponent<BoxCollider>().enabled = false;
        
        UIManager.GetInstance().CreateDefaultLayer(this.transform, 100);
		
		Vector3 pos = targetTrans.localPosition;
		// Example: with leftUpX -300 and leftUpY 200, RIGHT_DOWN places the target at (300, -200).
		// Any other direction value keeps the prefab's position.
		switch(direction_)
		{
		case LEFT_UP:
			pos.x = leftUpX;
			pos.y = leftUpY;
			break;
		case RIGHT_UP:
			pos.x = -leftUpX;
			pos.y = leftUpY;
			break;
		case RIGHT_DOWN:
			pos.x = -leftUpX;
			pos.y = -leftUpY;
			break;
		case LEFT_DOWN:
			pos.x = leftUpX;
			pos.y = -leftUpY;
			break;
		}
		targetTrans.localPosition = pos;
	}
	
	public void OnChat()
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		ChatController dialog = ChatController.Create(false);
	}
	
	public void End()
	{
		// Detaches before Destroy, which only takes effect at the end of the frame, so the parent
		// stops listing this object right away.
		this.transform.parent = null;
		Destroy(gameObject);
	}
}
