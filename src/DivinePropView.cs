/*
 * Fills the sign info panel. Refresh looks up the sign being shown and the player's current star,
 * then writes the sign name, the astrology name and a progress line. The progress text is a
 * localized format with two slots, filled by comparing the player's sign with the shown sign: the
 * current sign shows the stars done so far, an earlier sign shows as complete and a later one
 * shows zero.
 */
using UnityEngine;

public class DivinePropView : MonoBehaviour {
	private const int NUM = 100;
	private const string colon_ = ":";
	private const string prefix_ = "+";
	private StarConfig star_;
	private SignConfig sign_;

	public LanguageDivineTextPair astrologyLabel;
	public UILabel astrologyTxt;
	public CurrencyAnimEffect astrologyAnimEffect;

	public LanguageDivineTextPair progressLabel;
	public UILabel progressTxt;
	public CurrencyAnimEffect progressAnimEffect;
	public UILabel signName;

	public WidgetsSequence astrologySequence_;
	public WidgetsSequence progressSequence_;

	private int starId_ = 101;

	void Awake() {
		// Appends a colon to both label texts once, when the component wakes.
		astrologyLabel.AddStr(colon_);
		progressLabel.AddStr(colon_);
	}

	public void Refresh(int signId) {
		starId_ = PlayerInfo.GetInstance().GetStarId();
		sign_ = DivineManager.GetInstance().GetSign(signId);
		star_ = DivineManager.GetInstance().GetStar(starId_);
		RefreshSignName();
		RefreshData();
	}

	private void RefreshSignName() {
		signName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(sign_.GetSignId()).ToString());
		astrologyTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetAstrologyName(sign_.GetAstrologyId()));
	}

	private void RefreshData() {
		string progressStr = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_progress_desc.ToString());
		if (GlobalConfig.CalSignId(starId_) == sign_.GetSignId()) {
			// The player stands on star_, so only stars before it count as done; if CalStarIndex
			// returns 4, the first slot shows 3.
			progressStr = string.Format(progressStr, (GlobalConfig.CalStarIndex(star_.GetStarId()) - 1), GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()));
		} else if (GlobalConfig.CalSignId(starId_) > sign_.GetSignId()) {
			// Signs before the player's current sign show both slots equal.
			progressStr = string.Format(progressStr, GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()), GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()));
		} else {
			// Signs after the player's current sign show no progress.
			progressStr = string.Format(progressStr, 0, GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()));
		}
		progressTxt.text = progressStr;
	}

}
