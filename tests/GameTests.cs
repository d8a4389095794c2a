/*
 * These tests play the example game through Game.Command strings and check the objects, texts,
 * scene and time scale it leaves. The constructor resets MainStats, which lives outside the
 * scenes, and then calls Game.Start, which destroys every object and loads a freshly built scene 1
 * with its first frame run. Waits count frames of 1/30 s, so "wait 2.1" is 63 frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each test plays a fresh game in the example's scenes; one at a time, as the engine is static
public class GameTests
{
    UIBuilder ui => UIBuilder.instance;

    public GameTests()
    {
        // Engine.Start does not touch MainStats, so without a new one an earlier test's spending
        // would carry over.
        MainStats.instance = new MainStats();
        Game.Start();
    }

    static void Play(params string[] commands) => commands.ToList().ForEach(Game.Command);
    // Skips the typing of the open event and takes the option
    static void Choose(string option) => Play("click", "wait 0.2", "click " + option);
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    /// <summary>
    /// Sol at (-25.25, 0.25) puts a ship that is there at (-25, 0); Vector3 == allows a distance of
    /// 1e-5.
    /// </summary>
    static bool IconAt(string system) => Find(system).transform.position + new Vector3(0.25f, -0.25f, 0) == Find("Ship").transform.position;
    static int Scene() => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// Copies take the Option prefab's name, and the prefab itself is not in Engine.objects, so
    /// only instantiated buttons are counted, hidden or not.
    /// </summary>
    static string[] Options() => Engine.objects.Where(o => o.name == "Option")
        .Select(o => o.GetComponentInChildren<Text>().text).ToArray();

    [Fact]
    public void MapPutsTheIconAtSolAndALinePerRoute()
    {
        Assert.True(IconAt("Sol"));
        var lines = Engine.objects.Select(o => o.GetComponent<LineRenderer>()).Where(l => l != null);
        Assert.Equal(Universe.instance.map.Select(r => (r.point1.transform.position, r.point2.transform.position)),
            lines.Select(l => (l.start, l.end)));
    }

    [Fact]
    public void TravelFliesToALinkedSystemForOneFuelAndSwapsTheScene()
    {
        Choose("Fly on");
        // Haven has no route from Sol, and Rigel is clicked mid-flight. Counted from the Vega
        // click, 58 frames are not enough to arrive and 64 are.
        Play("click Haven", "click Vega", "wait 1", "click Rigel", "wait 0.9");
        Assert.False(IconAt("Vega"));
        Play("wait 0.2");
        Assert.True(IconAt("Vega"));
        Assert.Equal(2, Scene());
        // A jump costs one fuel: 5 - 1 = 4.
        Assert.Equal("4", ui.fuelText.text);
        // Only one Universe is left, so scene 1's objects went with the load of scene 2.
        Assert.Single(Engine.objects, o => o.GetComponent<Universe>() != null);
    }

    [Fact]
    public void ResourcesNeverGoBelowZeroSoAJumpNeedsFuel()
    {
        // This takes Fuel to 5 - 5 = 0 before the jump.
        MainStats.instance.UpdateResource(Game.Gain(2, -5));
        Choose("Fly on");
        Play("click Vega", "wait 2.1");
        Assert.True(IconAt("Vega"));
        Assert.Equal(1, Scene());
    }

    [Fact]
    public void WithoutFoodTheNextMapLoadEndsTheGame()
    {
        // This takes Food to 5 - 5 = 0, which CheckForDeath treats as death.
        MainStats.instance.UpdateResource(Game.Gain(1, -5));
        Choose("Fly on");
        Play("click Vega", "wait 2.1");
        Assert.Equal(3, Scene());
        // Scene 3 builds nothing, so no object is left.
        Assert.Empty(Engine.objects);
        Assert.Null(SceneManager.activeSceneChanged);
    }

    [Fact]
    public void VolumeFadesWithDistanceFromThePlayer()
    {
        // Vega is 25 units from the ship at (-25, 0), and Haven is 65.
        Assert.Equal(0.05f, Find("Vega").GetComponent<AudioSource>().volume, 0.0001f);
        Assert.Equal(0, Find("Haven").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void EventTypesLetterByLetterUntilAClickThenOffersOptions()
    {
        Assert.Equal(0, Time.timeScale);
        // This runs Ceiling(0.15 × 30) = 5 frames.
        Play("wait 0.15");
        Assert.Equal("A ", ui.problemText.text);
        Play("click", "wait 0.2");
        Assert.Equal("A wreck calls.", ui.problemText.text);
        Assert.Equal(new[] { "Rescue ( +2 Population -2 Food)", "Salvage ( +3 Credits)", "Fly on" }, Options());
    }

    [Fact]
    public void OptionAppliesItsResultsAndTypesThem()
    {
        Choose("Rescue");
        // Food 5 - 2 = 3, and Population 5 + 2 = 7.
        Assert.Equal("3 7", ui.foodText.text + " " + ui.populationText.text);
        Assert.Empty(Options());
        Assert.Equal(0, Time.timeScale);
        Play("click", "wait 0.2");
        Assert.Equal("Two join.\n\nThey eat.\n\n", ui.resultTextGo.GetComponent<Text>().text);
        Play("click OK");
        Assert.False(ui.eventUIResultScreen.activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ArrivalRaisesTheEventOnlyWhereItWasNotLeftBehind()
    {
        Choose("Fly on");
        Assert.False(ui.eventUIResultScreen.activeInHierarchy);
        Play("click Vega", "wait 2.1");
        Assert.Equal("Trader", ui.titleBarText.text);
        Choose("Leave");
        Play("click Sol", "wait 2.1");
        // Sol to Vega and back is two jumps, so the scene goes 1 to 2 to 1.
        Assert.Equal(1, Scene());
        Assert.False(ui.eventUIScreen.activeInHierarchy);
    }

    [Fact]
    public void ReachingHavenWins()
    {
        Choose("Fly on");
        Play("click Rigel", "wait 2.1");
        Choose("Quarantine");
        Play("click OK", "click Haven", "wait 2.1");
        // Reaching Haven from Rigel shows the win screen and stops time.
        Assert.True(ui.winEventUIScreen.activeInHierarchy);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void EscapeTogglesThePauseMenu()
    {
        Choose("Fly on");
        Play("escape");
        Assert.True(ui.escapeMenu.activeInHierarchy);
        Assert.Equal(0, Time.timeScale);
        Play("escape");
        Assert.False(ui.escapeMenu.activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
    }
}
