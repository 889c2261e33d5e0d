/*
 * Plays a looping clip on a pet model, choosing the clip whose name matches petAnimType. The
 * Animation component is found on Awake or when Refresh is run from the context menu. Assigning
 * animeName switches the clip and plays it at once.
 */
using UnityEngine;

public class PetController : MonoBehaviour
{
    public Animation petAnime;
    public PetAnime petAnimType = PetAnime.stand;

    #region Properties

    public PetAnime animeName
    {
        get
        {
            return petAnimType;
        }

        set
        {
            PlayAnim(value);
        }
    }
    #endregion

    #region Unity Interface

    public void Awake()
    {
        FindAnimation();
    }

    [ContextMenu("Execute")]
    public void Refresh()
    {
        FindAnimation();
        PlayAnim();
    }

    /// <summary>
    /// 查找动画组件
    /// </summary>
    public void FindAnimation()
    {
        // Searches only when nothing was assigned in the inspector; GetComponentInChildren also
        // checks this object itself.
        if (null == petAnime)
        {
            petAnime = gameObject.GetComponentInChildren<Animation>();
        }
    }

    public void Start()
    {

        PlayAnim();
    }
    #endregion

    #region Public Methods

    public void PlayAnim()
    {
        if (CanAnime())
        {
            // The clip is looked up by the enum value's name, so each PetAnime value used needs a
            // clip with exactly that name; StopAll halts other clips first.
            petAnime[petAnimType.ToString()].wrapMode = WrapMode.Loop;
            petAnime.Play(petAnimType.ToString(), PlayMode.StopAll);
        }
    }

    public void PlayAnim(PetAnime anime)
    {
        petAnimType = anime;
        PlayAnim();
    }
    #endregion

    protected bool CanAnime()
    {

        return null != petAnime;
    }
}
