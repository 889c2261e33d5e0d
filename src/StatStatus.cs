public enum StatStatus
{
    /// <summary>
    /// Steps are numbered 1 to 5 in the order a new player reaches them.
    /// </summary>
    stat_login = 1,//登陆
    stat_startGame = 2,//开始游戏
    stat_buildRole = 3,//创建角色
    stat_guild = 4,//引导节点
    stat_finish = 5,//引导完成
}
