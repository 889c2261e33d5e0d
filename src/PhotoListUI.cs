/*
 * Shows a grid of eight photo choices and sends the chosen photo id back to the GameCreateUI that
 * opened it. Create loads and instantiates the prefab and calls Init. Init clones the sample cell,
 * places the highlight on the photo the caller already has, and then hides the sample cells.
 * OnSelectPhoto moves the highlight, and OnConfirm reads the id back out of the selected cell's
 * name.
 */
using UnityEngine;

public class PhotoListUI : UIMaskComponent
{
	private const string SPRITE_SELECT_NORMAL = "photo_bg_normal";
	private const string SPRITE_SELECT_SELECTED = "photo_bg_selected";
	private const string kPrefixPhotoName = "photo";
	private const string kListPath = "GUI/Init/photoList";
	private const string kSpliteKey = ".";
	
	public Transform titleTrans;
	public Transform selectButtonTrans;


	public GameObject preConSelectObj_;
	public GameObject sample1;
	public GameObject sample2;
	public GameObject sample3;

	private string photoSelected_;
	private float columnDist_;
	private float rowDist_;
	private Transform selectPhoto_;
	private GameObject selectBack_;
	private GameCreateUI gameCreateUI_;

	/// <summary>
	/// Instantiates the prefab from the Resources path kListPath. That prefab must carry a
	/// PhotoListUI component, because GetComponent's result is used without a check. Init then runs
	/// before the instance is returned.
	/// </summary>
	public static PhotoListUI Create(GameCreateUI gameCreateUI)
	{
		GameObject obj = (GameObject)Instantiate (Resources.Load (kListPath));
		PhotoListUI com = obj.GetComponent<PhotoListUI>();
		com.Init(gameCreateUI);
		return com;
	}

	public void Init(GameCreateUI gameCreateUI)
	{
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_select_photo_title"), titleTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_select_photo"), selectButtonTrans);
		gameCreateUI_ = gameCreateUI;
		// Cell spacing comes from the sample layout. sample2 sits one column to the right of
		// sample1, and sample3 sits one row below it, so moving the samples in the prefab changes
		// the grid.
		columnDist_= sample2.transform.localPosition.x - sample1.transform.localPosition.x;
		rowDist_ = sample3.transform.localPosition.y - sample1.transform.localPosition.y;
		float colIndex = 0;
		float rowIndex = 0;
		for (int i = 1; i <= 8; ++i)
		{
			GameObject photo = (GameObject)Object.Instantiate(sample1);

			Transform bg = photo.transform;
			Transform photoPic =bg.FindChild(kPrefixPhotoName);

			bg.parent = transform;
			// Each cell is named "photo.i", for example "photo.3". OnConfirm and the FindChild
			// lookup below both depend on this naming to recover the id.
			bg.name = kPrefixPhotoName+kSpliteKey+i;
			bg.localScale = sample1.transform.localScale;
			bg.localPosition = new Vector3(sample1.transform.localPosition.x+colIndex, sample1.transform.localPosition.y+rowIndex, -3f);
			colIndex += columnDist_;
			// Wraps after every fourth cell. After i=4 the column offset resets to 0 and one row
			// step is added, so i=5 starts row two and the eight photos fill a 4x2 grid.
			if(i%4 == 0)
			{
				colIndex = 0;
				rowIndex += rowDist_;
			}
			NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(i), photoPic);
		}

		sample1.SetActive (false);
		sample2.SetActive (false);
		sample3.SetActive (false);

		// Finds the cell for the caller's current id by the same "photo.id" name and builds the
		// highlight prefab under it.
		selectPhoto_ = transform.FindChild (kPrefixPhotoName+"."+gameCreateUI_.GetPhotoId());
		selectBack_ = HTUtility.BuildPrefab (preConSelectObj_, selectPhoto_);
	}

	public void OnSelectPhoto(GameObject clickObject)
	{
		// Clicking the photo that is already selected does nothing, so the highlight is neither
		// destroyed nor rebuilt.
		if (clickObject.transform == selectPhoto_)
			return;
		Destroy (selectBack_);
		selectPhoto_ = clickObject.transform;
		selectBack_ = HTUtility.BuildPrefab (preConSelectObj_, selectPhoto_);
	}
	

	public void OnConfirm(GameObject clickObject)
	{
		string photoId = selectPhoto_.name;
		// Parses the text after the last "." in the cell name, so "photo.7" gives 7.
		int id = int.Parse (photoId.Substring(photoId.LastIndexOf (kSpliteKey)+1));
		gameCreateUI_.SetPhotoID (id);
		End ();
	}



	public override void  End ()
	{
		// Hides the shared mask layer before the base class ends the component.
		UIManager.GetInstance().HideMaskLayer();
		base.End ();
	}
}
