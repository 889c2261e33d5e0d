/*
 * Loading screen object that loads the wait scene asynchronously and calls the scene hooks around
 * the switch. It shows a hint and a character model in the meantime, and removes itself one second
 * after the load is done.
 */
using UnityEngine;

public class LoadingSync : MonoBehaviour {

	public enum LoadingState
	{
		loading,
		loaded,
	};

	private AsyncOperation loadValue_;
	public GameObject ProgressBar;
	public Transform hintLabel;
	public GameObject modelObj;
	private UISlider slider_;
	
	private HTScene curScene_;
	private HTScene nextScene_;
	
	private LoadingState state_;
	
	private float stayTime_;

	private bool isDisTouchBasePanel_;

	public void Start()
	{
		slider_ = ProgressBar.GetComponent<UISlider>();
		
		//Load Success Scene
		HTSceneManager.GetInstance().SetLoadingScene(true);
		curScene_ = HTSceneManager.GetInstance().GetLoadingScene();
		nextScene_ = HTSceneManager.GetInstance().GetWaitScene();

		curScene_.OnPreUnLoad( nextScene_ );
		nextScene_.OnPreLoad();
			
		// DontDestroyOnLoad follows, so this object survives the level switch it starts.
		loadValue_ = Application.LoadLevelAsync( nextScene_.GetName() );
		
		DontDestroyOnLoad(gameObject);
		
		state_ = LoadingState.loading;
		
		stayTime_ = 0.0f;

		//loading hint and model
		NGUIUtility.SetLabelText(HintManager.GetInstance().GetRandomHint(),hintLabel);
		
		HTUtility.ClearChildren(modelObj);

		try
		{
			// A dragon battle scene name also contains "BattleScene", so it takes the battle
			// branch too; type 13 picks the sailor 125 model only when the battle is not a dragon
			// one.
			bool bIsDragonBattle = nextScene_.GetName().Contains("DragonBattleScene");
		    bool bIsBattleScene = nextScene_.GetName().Contains("BattleScene");
		    bool isGuideBattle = false;
            if (bIsBattleScene)
            {
                BattleScene tmpBattleScene = (BattleScene)nextScene_;
                MiniJson.JsonValue tmpBattleJson = tmpBattleScene.GetBattleJson();
                int nBattleType = tmpBattleJson.Get("battleInfo").Get("type").GetInt();
                if (nBattleType == 13)
                {
					BJDebug.LogCG("guide battle");
					isGuideBattle = !bIsDragonBattle;
                }
            }
			GameObject tmpModel = bIsDragonBattle ? LoadingCharacterFactory.GetInstance().GetDragonModel()
												: LoadingCharacterFactory.GetInstance().GetRandomModel();
			tmpModel = isGuideBattle ? LoadingCharacterFactory.GetInstance().GetModelBySailorId(125) : tmpModel;
			tmpModel = HTUtility.BuildPrefab(tmpModel,modelObj.transform);
			HTUtility.ChangeLayer(tmpModel,"loadinggui",true);
		}
		catch(System.Exception e)
		{
			// A failure while choosing or building the model is only logged, so loading goes on
			// without a model.
			Debug.Log("Error saving file: " + e.Message);
		}
		DontDestroyOnLoad(modelObj);
	}
	
	public void Update()
	{
		switch(state_)
		{
		case LoadingState.loading:
			// Touch on the base panel is disabled once, on the first loading frame in which the
			// panel exists.
			if(UIManager.GetInstance().GetBasePanel() != null && !isDisTouchBasePanel_)
			{
				isDisTouchBasePanel_ = true;
				UIManager.GetInstance().GetBasePanel().DisableTouch();
			}
			slider_.sliderValue = loadValue_.progress;
			// When the async load completes, the unload hook runs before the load hook, and then
			// the scene manager is told the load has finished.
			if(loadValue_.isDone)
			{
				curScene_.OnPostUnLoad();
				nextScene_.OnPostLoad( curScene_ );
				HTSceneManager.GetInstance().LoadFinished();
				state_ = LoadingState.loaded;
			}
			break;
		case LoadingState.loaded:
			stayTime_ += Time.deltaTime;
			// Waits one second of frame time in the loaded state before destroying itself and the
			// model and unloading unused assets.
			if(stayTime_ >= 1.0f)
			{
				Destroy(this.gameObject);
				Destroy(modelObj);
				UIManager.GetInstance().UnloadUnusedAssets();
			}
			break;
		default:
			break;
		}
	}
}
