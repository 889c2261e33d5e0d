/*
 * Controls the result screen of the tutorial battles. It sets the title label when the battle
 * starts. One second after a battle ends, it either moves to the ship-outside scene when the
 * current scene is the dragon scene, or builds and loads the crew-versus-dragon battle. That
 * battle is built from a JSON config filled in with the player's and the opponent's name and icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///新手引导大龙、船员战斗界面控制类
/// </summary>
public class GuideChepterController:BattleSceneResultController
{
    /// <summary>
    /// 引导攻克大龙战斗模式配置的Json文件路径
    /// </summary>
    public const string SECOND_BATTLE_CONFIG = "Sec_Guide_Battle_Config";
    private const string ANIM_MODEL_PATH = "";


	#region BattleSceneResultController

	protected override void InitBattle()
	{
		base.InitBattle();
        NGUIUtility.SafeSetLabelText(titleLabel,GetTitleText());
	}

	protected override void BattleFinished()
	{
		// Replaces the base handling entirely; what happens next is chosen by FinalLoadInit after
		// a one-second wait.
		StartCoroutine( FinalLoadInit() );
	}
    public IEnumerator FinalLoadInit()
    {
        yield return new WaitForSeconds( 1f );
        // Finishing the dragon battle leaves the tutorial; finishing any other battle using this
        // controller leads into the dragon battle.
        bool isDragon = HTSceneManager.GetInstance().IsDragonScene();
        if (isDragon)
        {
            GameManager.GetInstance().SceneToShipOutSide();
        }
        else
        {
            LoadDragonBattle();
        }
    }

    /// <summary>
    /// 加载引导大龙前的船员对战大龙的战斗
    /// </summary>
    protected void LoadDragonBattle()
    {
        // The config must contain non-empty attackUserInfos and defendUserInfos arrays; only their
        // first entries are filled in here.
        MiniJson.JsonValue config = HTUtility.LoadJsonSetting( SECOND_BATTLE_CONFIG );

        MiniJson.JsonValue attackerInfo = config.Get( "attackUserInfos" ).Get( 0 );
        // The attacker side is the current player, so its name and icon come from PlayerInfo.
        attackerInfo.Add( "name",PlayerInfo.GetInstance().GetUserName() );
        attackerInfo.Add( "icon",PlayerInfo.GetInstance().GetIcon() );

        MiniJson.JsonValue defendInfo = config.Get( "defendUserInfos" ).Get( 0 );
        defendInfo.Add( "name",LanguageManager.GetInstance().GetText( "star_1_name" ) );
        defendInfo.Add( "icon",200 );

        string sceneName = "LightingDragonBattleScene";
        // The same scene name is passed to both the constructor and Init before the scene manager
        // loads it.
        BattleScene battle = new BattleScene( config,sceneName );
        battle.Init( sceneName );
        HTSceneManager.GetInstance().LoadScene( battle );

    }

	#endregion
}
