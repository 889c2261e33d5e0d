/// <summary>
/// Holds the JSON field names used in server messages: the status code, sign, error message and
/// root, the user and friend profile ids, the mac and opId fields, platform and package flags, and
/// language. The currency fields come in three families: plain balances (coin, money, exp, pp,
/// society fame and devote, fame coin), add-prefixed rewards and cost-prefixed spends. General
/// reward and cost bundles arrive in rewardInfo and costInfo, whose meaning depends on the command
/// they come with. The score fields and tokenInfo complete the set.
/// </summary>
public class NetStatus
{
    public const string ON_STATUS_CODE = "sc";    
    public const string ON_SIGN = "sign";    
    public const string ON_ERROR_MSG = "errorMsg";    
    public const string ROOT = "root";    
    //用户Id
    public const string GAME_PROFILE_ID = "gpId";
    //好友Id
    public const string FRIEND_GAME_PROFILE_ID = "fGpId";
    public const string MAC_ADDRESS = "mac";    
    public const string OPID = "opId";    

    public const string PLATFORM_ID = "p";
    public const string PACKAGE_FLAG = "pf";

    //货币类
    public const string COIN = "coin";
    public const string MONEY = "money";    
    public const string EXP = "exp";    
    public const string PP = "pp";  
    public const string SOCIETY_FAME = "societyFame";
    public const string SOCIETY_DEVOTE = "societyDevote";
    public const string FAME_COIN = "fameCoin";

    public const string ADD_COIN = "addCoin";    
    public const string ADD_MONEY = "addMoney";    
    public const string ADD_PP = "addPp";   
    public const string ADD_FRIENDSHIPPOINT = "addFriendshipPoint"; // 奖励友情点
    //消耗
    public const string COST_COIN = "costCoin";    
    public const string COST_MONEY = "costMoney";    
    public const string COST_FRIENDSHIPPOINT = "costFriendshipPoint"; //消耗友情点
    public const string COST_PP = "costPp";

    //社团声望贡献
    public const string ADD_FAME = "addFame";
    public const string ADD_DEVOTE = "addDevote";

    //经验
    public const string ADD_EXP = "addExp";

    public const string ADD_PIRATECOIN = "addPirateCoin";
    public const string ADD_FAMECOIN = "addFameCoin";

    //散奖励和消费解析都是用rewardInfo和costInfo字段，具体是抓兔还增加行动力，要看指令上下文
    public const string REWARD_INFO = "rewardInfo";
    public const string COST_INFO = "costInfo";

    public const string ADD_SCORE = "addScore";
    public const string COST_SCORE = "costScore";

    public const string COST_FAME = "costFame";
    public const string COST_DEVOTE = "costDevote";

    public const string COST_PIRATECOIN = "costPirateCoin";
    public const string LANGUAGE = "lang";

    public const string TOKEN_INFO = "tokenInfo";
    public const string COST_FAMECOIN = "costFameCoin";
    // 类静态创建者
    public NetStatus() {}
}
