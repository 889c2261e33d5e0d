// The scene names the code loads (HTSceneManager's SCENE_* names); ToString gives the name.
public enum EnumSceneNameTable
{
	StartupScene,
	Loading,
	LoadScene,
	ShipInside,
	OnBattle,
	Fish,
	MazePlay,
	FriendPeep,
	PlotScene,
	ShipDeck,
}
