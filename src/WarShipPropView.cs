/*
 * Shows a warship's stats, name with level, and build-step progress on a panel. Awake prepares the
 * stat captions and clears the values and step markers. After that, one of three methods fills the
 * panel. Refresh with one config shows that level as it is. Refresh with two configs shows the old
 * level's stats beside the new level's step markers. AddCurrency animates each stat from the old
 * value to the new one. All three index sliderValues and the quality colour list by step and
 * level, so those values must fit the arrays.
 */
using UnityEngine;

public class WarShipPropView : MonoBehaviour
{
	public UILabel nameLevelTxt;
	public LanguageWarshipTextPair buildStepLabel;
	public LanguagePropTextPair hpLabel;
	public UILabel hpTxt;
	public CurrencyAnimEffect hpAnimEffect;

	public LanguagePropTextPair attackLabel;
	public UILabel attackTxt;
	public CurrencyAnimEffect attackAnimEffect;

	public LanguagePropTextPair armorLabel;
	public UILabel armorTxt;
	public CurrencyAnimEffect armorAnimEffect;

	public LanguagePropTextPair motionLabel;
	public UILabel motionTxt;
	public CurrencyAnimEffect motionAnimEffect;

	public LanguagePropTextPair hitLabel;
	public UILabel hitTxt;
	public CurrencyAnimEffect hitAnimEffect;

	public LanguagePropTextPair dodgeLabel;
	public UILabel dodgeTxt;
	public CurrencyAnimEffect dodgeAnimEffect;

	public LanguagePropTextPair critLabel;
	public UILabel critTxt;
	public CurrencyAnimEffect critAnimEffect;

	public LanguagePropTextPair tenacityLabel;
	public UILabel tenacityTxt;
	public CurrencyAnimEffect tenacityAnimEffect;

	/// <summary>
	/// Slider position for each build step. Step 0 gives 0 and step 6 gives 1, so any step passed
	/// in must lie between 0 and one less than the array length.
	/// </summary>
	public float[] sliderValues = new float[]{ 0, 0.21f, 0.37f, 0.52f, 0.676f, 0.83f, 1 };
	public UISlider process;


	public GameObject[] stepObjs;

	/// <summary>
	/// Text shown in front of each stat value. Awake shows it alone, and the Refresh methods follow
	/// it with a space and the number.
	/// </summary>
	public string prefix = string.Empty;

	private string colon = ":";
	private string addChar = " ";

	/// <summary>
	/// Gives every stat caption its colon and sets each value text to the bare prefix. It also
	/// hides all step markers, so the panel stays blank until a Refresh or AddCurrency call fills
	/// it.
	/// </summary>
	public virtual void Awake()
	{
		hpLabel.AddStr(colon);
		attackLabel.AddStr(colon);
		armorLabel.AddStr(colon);
		motionLabel.AddStr(colon);
		hitLabel.AddStr(colon);
		dodgeLabel.AddStr(colon);
		critLabel.AddStr(colon);
		tenacityLabel.AddStr(colon);

		// The build-step label is optional, unlike the stat labels used below it.
		if (buildStepLabel != null)
		{
			buildStepLabel.Refresh();
		}

		hpTxt.text = prefix;
		attackTxt.text = prefix; 
		armorTxt.text = prefix;
		motionTxt.text = prefix;
		hitTxt.text = prefix;
		dodgeTxt.text = prefix;
		critTxt.text = prefix;
		tenacityTxt.text = prefix;

		foreach (GameObject obj in stepObjs) 
		{
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the panel from a single level config and returns without changes when it is null.
	/// </summary>
	public virtual void Refresh(WarShipLevelConfig levelConfig)
	{
		if (levelConfig == null) 
		{
			return;
		}

		if (nameLevelTxt != null)
		{
			string nameLevelTxtText = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString());
			// Fills the localised name-with-level pattern with the suit name looked up by config
			// id and the level number.
			nameLevelTxtText = string.Format(nameLevelTxtText, LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(levelConfig.GetId())), levelConfig.GetLevel().ToString());
			nameLevelTxt.text = nameLevelTxtText;
			// The level doubles as an index into the quality colour list, so it must be a valid
			// index there.
			nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[levelConfig.GetLevel()];
		}

		// Each value is prefix, a space, then the number. With an empty prefix and 1200 HP the
		// label reads " 1200".
		hpTxt.text = prefix + addChar + levelConfig.GetHp(); 
		attackTxt.text = prefix + addChar + levelConfig.GetAttack(); 
		armorTxt.text = prefix + addChar + levelConfig.GetArmor(); 
		motionTxt.text = prefix + addChar + levelConfig.GetMotion();
		hitTxt.text = prefix + addChar + levelConfig.GetHit(); 
		dodgeTxt.text = prefix + addChar + levelConfig.GetDodge(); 
		critTxt.text = prefix + addChar + levelConfig.GetCritical(); 
		tenacityTxt.text = prefix + addChar + levelConfig.GetTenacity(); 

		if (process != null) 
		{
			process.sliderValue = sliderValues[levelConfig.GetStep ()];
		}

		// The first GetStep markers are shown and the rest hidden. For example, step 3 turns on
		// indices 0, 1 and 2 and turns off every later one.
		for (int i = 0; i < stepObjs.Length; i++) 
		{
			if (i < levelConfig.GetStep ()) 
			{
				stepObjs [i].SetActive (true);
			} 
			else 
			{
				stepObjs [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Static comparison view that returns without changes when either config is null. Name, stats
	/// and slider come from the old config olc, while the step markers come from the new config
	/// nlc.
	/// </summary>
	public virtual void Refresh(WarShipLevelConfig olc, WarShipLevelConfig nlc)
	{
		if (olc == null || nlc == null)
		{
			return;
		}

		if (nameLevelTxt != null)
		{
			string nameLevelTxtText = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString());
			nameLevelTxtText = string.Format(nameLevelTxtText, LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(olc.GetId())), olc.GetLevel().ToString());
			nameLevelTxt.text = nameLevelTxtText;
			nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[olc.GetLevel()];
		}

		hpTxt.text = prefix + addChar + olc.GetHp(); 
		attackTxt.text = prefix + addChar + olc.GetAttack(); 
		armorTxt.text = prefix + addChar + olc.GetArmor(); 
		motionTxt.text = prefix + addChar + olc.GetMotion();
		hitTxt.text = prefix + addChar + olc.GetHit(); 
		dodgeTxt.text = prefix + addChar + olc.GetDodge(); 
		critTxt.text = prefix + addChar + olc.GetCritical(); 
		tenacityTxt.text = prefix + addChar + olc.GetTenacity(); 

		if (process != null) 
		{
			process.sliderValue = sliderValues[olc.GetStep ()];
		}

		// Markers follow nlc, unlike everything above, which follows olc.
		for (int i = 0; i < stepObjs.Length; i++) 
		{
			if (i < nlc.GetStep ()) 
			{
				stepObjs [i].SetActive (true);
			} 
			else 
			{
				stepObjs [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Animated upgrade view. Name and colour come from the new config, and each stat effect starts
	/// at the old value and counts up by the difference. Slider and markers jump straight to the
	/// new step. turnBackColor is passed through unchanged to every effect.
	/// </summary>
	public void AddCurrency(WarShipLevelConfig olc, WarShipLevelConfig nlc, bool turnBackColor = false)
	{
		if (nameLevelTxt != null)
		{
			string nameLevelTxtText = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString());
			nameLevelTxtText = string.Format(nameLevelTxtText, LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(nlc.GetId())), nlc.GetLevel().ToString());
			nameLevelTxt.text = nameLevelTxtText;
			nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[nlc.GetLevel()];
		}

		// For example, HP going from 1000 to 1150 plays the HP effect with a start of 1000 and a
		// delta of 150. A lower new value gives a negative delta.
		hpAnimEffect.Play(olc.GetHp(), 
		                  nlc.GetHp() - olc.GetHp(),
		                  turnBackColor);
		
		attackAnimEffect.Play(olc.GetAttack(),
		                      nlc.GetAttack() - olc.GetAttack(),
		                      turnBackColor);

		armorAnimEffect.Play(olc.GetArmor(),
		                     nlc.GetArmor() - olc.GetArmor(),
		                     turnBackColor);

		motionAnimEffect.Play(olc.GetMotion(),
		                      nlc.GetMotion() - olc.GetMotion(),
		                      turnBackColor);

		hitAnimEffect.Play(olc.GetHit(),
		                   nlc.GetHit() - olc.GetHit(),
		                   turnBackColor);

		dodgeAnimEffect.Play(olc.GetDodge(),
		                     nlc.GetDodge() - olc.GetDodge(),
		                     turnBackColor);

		critAnimEffect.Play(olc.GetCritical(),
		                    nlc.GetCritical() - olc.GetCritical(),
		                    turnBackColor);

		tenacityAnimEffect.Play(olc.GetTenacity(),
		                        nlc.GetTenacity() - olc.GetTenacity(),
		                        turnBackColor);

		if (process != null) 
		{
			process.sliderValue = sliderValues[nlc.GetStep ()];
		}

		for (int i = 0; i < stepObjs.Length; i++) 
		{
			if (i < nlc.GetStep ()) 
			{
				stepObjs [i].SetActive (true);
			} 
			else 
			{
				stepObjs [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Sets the text only when the label exists and otherwise does nothing.
	/// </summary>
	private void TestAssagn(UILabel lab, string text)
	{
		if (lab != null)
		{
			lab.text = text;
		}
	}
}
