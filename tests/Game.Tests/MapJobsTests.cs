using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MapJobsTests
{
    readonly ITestOutputHelper _out;
    public MapJobsTests(ITestOutputHelper output) { _out = output; }

    static void StartMap()
    {
        Game.StartToMainMenu();
        var menu = GameObject.Find("Menu Manager").GetComponent<MainMenuUiFunctions>();
        Runner.RunFrames(1);
        menu.OnMapPicked("Map6");
        menu.OnSelectDifficultyLevel("Normal");
        Runner.RunFrames(60);
    }

    void Run(params string[] lines)
    {
        var w = new StringWriter();
        foreach (var l in lines) Runner.Execute(l, w);
        _out.WriteLine(w.ToString());
    }

    [Fact]
    public void Explore()
    {
        StartMap();
        _out.WriteLine("scraps " + GameManager.Instance.CurrentScrapsDisplay);
        var tokens = GameObject.Find("Sector01").GetComponentsInChildren<CharacterToken>();
        _out.WriteLine("tokens " + tokens.Length + " modal " + HUDGeneral.IsModalWindowOpened + " hot " + HUDGeneral.IsOnTopOfHotInput + " started " + GameManager.Instance.GameStarted+" mode "+GameManager.Instance.MouseSelectionMode);
        Run("screen");
        StandInPlayer.PointAt(tokens[0].gameObject);
        Runner.RunFrames(1);
        _out.WriteLine("under " + MouseHitDetection.GetColliderUnderMouse() + " mouse " + Input.mousePosition + " tok " + tokens[0].transform.position);
        Run("mouse 0 click");
        _out.WriteLine("selected " + string.Join(",", CharacterTokenSelector.Instance.GetSelectedCharacters().Select(c => c.CharacterLogic)));
        StandInPlayer.PointAt(tokens[0].gameObject);
        Run("mouse 0 down");
        Run("point Sector02", "frames 1");
        _out.WriteLine("drag " + CharacterTokenSelector.Instance.IsDraggingCharacters + " targets " + string.Join(",", GameManager.Instance.TargetHotspots ?? new()) + " under " + MouseHitDetection.GetColliderUnderMouse());
        Run("mouse 0 up", "frames 2");
        foreach (var e in Game.Errors) _out.WriteLine(e);
        foreach (var c in GameManager.Instance.GetPeopleList()) _out.WriteLine(c.CharacterLogic + " at " + c.GetLocation() + " " + ((HotspotInternal)c.GetLocation()).GetTaskForCharacter((CharacterStateInternal)c));
    }
}
