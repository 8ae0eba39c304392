using IxveVel.InternalGameCode;
using IxveVel.Public;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheEnglishTextsLoadThroughResources()
    {
        if (TextManager.Instance == null)
        {
            TextManager.CreateInstance();
        }
        TextManager.Instance.LoadLanguage("English");

        Assert.Equal("Back", Text.Get("BackButtonCaption").Translate());
        Assert.StartsWith("!!MISSING", TextManager.Instance.Translate("NoSuchKey"));
    }

    [Fact]
    public void TheStartReachesTheMainMenuWithNoError()
    {
        Game.StartToMainMenu();

        Assert.True(GameManager.Instance.ShouldShowMainMenuUI);
        Assert.Empty(Game.Errors);
    }
}
