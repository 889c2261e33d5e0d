/*
 * When InitSeeklet is called, copies six strings set on this component in the Inspector into
 * static key, IV and signature fields of other classes.
 */
using UnityEngine;

public class SeekletManager : MonoBehaviour 
{
    public string wenYsJian;
    public string wenIVJian;
    public string wanYsLuo;
    public string buYsYu;
    public string miYsGong;
    public string buMdYu;

    public void InitSeeklet()
    {
        HTUtility.CRYPT_KEY = wenYsJian;
        HTUtility.CRYPT_IV = wenIVJian;
        SystemConstant.CRYPT_SIGN = wanYsLuo;
        GlobalConfig.FISH_KEY = buYsYu;
        GlobalConfig.MAZE_KEY = miYsGong;
        GlobalConfig.MD5_KEY = buMdYu;
    }
}
