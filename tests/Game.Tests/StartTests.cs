/*
 * Checks that a plain start reaches the main menu, showing its UI, with no errors.
 */
using IxveVel.InternalGameCode;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartReachesTheMainMenuWithNoError()
    {
        Game.StartToMainMenu();

        Assert.True(GameManager.Instance.ShouldShowMainMenuUI);
        Assert.Empty(Game.Errors);
    }
}
