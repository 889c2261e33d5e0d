using UnityEngine;

/// <summary>
/// 标题名称控制
/// </summary>
public class TitleNameController : MonoBehaviour {
    #region field
    /// <summary>
    /// 船只图册
    /// </summary>
    public LanguageTitlesTextPair shipAtlasTitleTrans;
    /// <summary>
    /// 船只时装
    /// </summary>
    public LanguageTitlesTextPair clothTitleTrans;
    /// <summary>
    /// 船只徽记
    /// </summary>
    public LanguageTitlesTextPair logoTitleTrans;
    #endregion
    #region function
    /// <summary>
    /// Each title pair fills its own label text on wake.
    /// </summary>
    private void Awake()
    {
        shipAtlasTitleTrans.Refresh();
        clothTitleTrans.Refresh();
        logoTitleTrans.Refresh();
    }
    #endregion
}
