// Account kinds (sign-in services) and the phone SDK's statistic event kinds passed to MobileSDK.Stat/OpenGameCenter.
public static class AccountType
{
	public const int None = 0;
	public const int QuickGame = 1;
	public const int GalroTra = 2;
	public const int Facebook = 3;
	public const int GameCenter = 4;
	public const int GameView = 5;
	public const int QQ = 6;
	public const int R2Game = 7;

	public const int GameCenterAchievements = 100;
	public const int GameCenterAchievementUnlock = 101;
	public const int Adjust = 102;
	public const int StatCreateRole = 103;
	public const int StatLoginServer = 104;
}
