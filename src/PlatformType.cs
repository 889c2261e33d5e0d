/// <summary>
/// Platform kinds numbered 0 to 9; Developer aliases Dummy at 0.
/// </summary>
public enum PlatformType
{
    Dummy,
    APPSTORE,
    GooglePlay,
    Galrotra,
    SytaLia,
    GameView,
    Ixsavik,
    AllaZo,
    R2Game,
    XinDong,
    Developer = Dummy,
}
