/*
 * Checks that the login screen shows the Tortuga server, and that entering the game reaches the
 * ship HUD with the shipped player's name, coin and money labels.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void LoginScreenThenEnterGameReachesTheShipHud()
    {
        GameRun.Login();
        Assert.Contains("EnterGamePanel/serverNameTrans label=\"Tortuga\"", GameRun.Screen());

        GameRun.Ship();
        string screen = GameRun.Screen();
        Assert.Contains("BaseUIPanel/playerNameText label=\"Captain Flint\"", screen);
        Assert.Contains("BaseUIPanel/coinText label=\"35,000\"", screen);
        Assert.Contains("BaseUIPanel/moneyText label=\"300\"", screen);
    }
}
