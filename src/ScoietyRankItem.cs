/*
 * Holds the labels and two buttons of a society rank row. At Awake, it routes clicks on the view
 * and request buttons to this component's own handlers.
 */
using UnityEngine;

public class ScoietyRankItem : MonoBehaviour
{

    public UILabel labSocietyFame;
    public UILabel labSocietyRank;
    public UILabel labSocietyName;
    public UILabel labSocietyOwnerName;
    public UILabel labSocietyCounter;
    public GameObject btnSocietyView;
    public GameObject btnSocietyRequest;


    public void Awake()
    {
        UIEventListener.Get(btnSocietyView).onClick = OnViewClickEventHandler;
        UIEventListener.Get(btnSocietyRequest).onClick = OnRequestClickEventHandler;
    }

    void OnViewClickEventHandler(GameObject go)
    {

    }

    void OnRequestClickEventHandler(GameObject go)
    {

    }
}
