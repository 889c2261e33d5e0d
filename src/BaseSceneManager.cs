/*
 * Plays a timed opening sequence of cameras and an animation, then starts a scripted guide battle.
 * Start launches the DoFistAnim coroutine and registers GuideBattle as the mask controller's
 * callback. The coroutine also calls GuideBattle when it finishes. Awake stores a static instance
 * that other code reads through GetInstance.
 */
using UnityEngine;
using System.Collections;

public class BaseSceneManager : MonoBehaviour
{
	public Camera deckCamera;
	public Camera animCamera;
	
	public Animation fistAnim;	// prize get

	public float animWaitTime = 16.2f;

	public Camera camera_;
	public DeckMaskAnimController controller;

	private bool isFistAnim_ = false;

	private GameObject basepanel;

	private static BaseSceneManager instance_;

	/// <summary>
	/// A second instance only logs an error. instance_ is still overwritten, so GetInstance returns
	/// the newest one.
	/// </summary>
	public void Awake ()
	{
		if (instance_)
			BJDebug.LogError ("Constructor twice!!!");
		instance_ = this;
	}

	public void Start ()
	{
		StartCoroutine (DoFistAnim ());
		camera_ = UIManager.GetInstance().GetUICamera().camera;
		controller.SetCallBack (GuideBattle);
	}

	public static BaseSceneManager GetInstance()
	{
		return instance_;
	}

	public void Init()
	{
		StartCoroutine(DoFistAnim());
	}

	/// <summary>
	/// With the default animWaitTime of 16.2, GuideBattle runs after about 0.2 + 0.1 + 16.2 + 0.5 =
	/// 17.0 seconds of scaled time.
	/// </summary>
	public IEnumerator DoFistAnim()
	{
		//Turn off the AnimCamera
		animCamera.enabled = false;
		yield return new WaitForSeconds(0.2f);

		controller.WhileAnim();
		//Turn on the AnimCamera

		animCamera.enabled = true;
		yield return new WaitForSeconds(0.1f);
		
		//Play Prize Get 
		fistAnim.Play();
		
		//Wait For Animation
		yield return new WaitForSeconds(animWaitTime);

		//Close Camera Animation
		controller.BlackAnim();

		yield return new WaitForSeconds(0.5f);
		GuideBattle();
	}

	public void GuideBattle()
	{		
		// The config needs at least one entry in attackUserInfos and in defendUserInfos. The
		// player's name and icon and a localized enemy name go into those first entries, and then
		// the battle scene is built and loaded.
		MiniJson.JsonValue jsonValue = HTUtility.LoadJsonSetting("Guide_Battle_Config");
		MiniJson.JsonValue attackUser = jsonValue.Get("attackUserInfos").Get(0);
		attackUser.Add("name", PlayerInfo.GetInstance().GetUserName());
		attackUser.Add("icon", PlayerInfo.GetInstance().GetIcon());

		MiniJson.JsonValue enemyUser = jsonValue.Get("defendUserInfos").Get(0);
		enemyUser.Add("name", LanguageManager.GetInstance().GetText("story_125_name"));

		string battleSceneName = BattleSceneFactory.GetSceneName(1); 
		BattleScene battleScene = new BattleScene(jsonValue, battleSceneName);
		battleScene.Init(battleSceneName);
		HTSceneManager.GetInstance().LoadScene(battleScene);
	}

	public void CreateDeckSailor()
	{
	}
}
