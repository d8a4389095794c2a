using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test plays a fresh game through the example's scenes; the engine's state is static, so
// they all stay in this one class and run one at a time.
public class GameTests
{
    public GameTests()
    {
        MainStats.instance = new MainStats();
        Game.Start();
    }

    static void Play(params string[] commands)
    {
        foreach (string command in commands)
            Game.Command(command);
    }
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static Vector3 IconAt(string system) => Find(system).transform.position + new Vector3(0.25f, -0.25f, 0);
    static Vector3 Icon() => Universe.instance.playerIcon.transform.position;
    static int Scene() => SceneManager.GetActiveScene().buildIndex;
    static Result Change(int resourceType, int amount) => new Result { optionResourceType = resourceType, amount = amount };
    static string Hud()
    {
        UIBuilder ui = UIBuilder.instance;
        return $"{ui.creditsText.text} {ui.foodText.text} {ui.fuelText.text} {ui.populationText.text}";
    }

    [Fact]
    public void MapPutsTheIconAtSolAndALinePerRoute()
    {
        Assert.Equal(IconAt("Sol"), Icon());
        var lines = Engine.objects.Select(o => o.GetComponent<LineRenderer>()).Where(l => l != null);
        Assert.Equal(Universe.instance.map.Select(r => (r.point1.transform.position, r.point2.transform.position)),
            lines.Select(l => (l.start, l.end)));
    }

    [Fact]
    public void TravelFliesToALinkedSystemForOneFuelAndSwapsTheScene()
    {
        Universe universe = Universe.instance;
        Play("click Haven", "wait 1");
        Assert.Equal(IconAt("Sol"), Icon());
        Play("click Vega", "wait 1", "click Rigel", "wait 0.9");
        Assert.False(IconAt("Vega") == Icon());
        Assert.Equal(1, Scene());
        Play("wait 0.2");
        Assert.True(IconAt("Vega") == Icon());
        Assert.Equal(2, Scene());
        Assert.Equal("10 5 4 5", Hud());
        Assert.Same(universe, Universe.instance);
        Assert.Single(Engine.objects, o => o.GetComponent<Universe>() != null);
    }

    [Fact]
    public void ResourcesNeverGoBelowZeroSoAJumpNeedsFuel()
    {
        Assert.False(MainStats.instance.UpdateResource(Change(2, -6)));
        Assert.True(MainStats.instance.UpdateResource(Change(2, -5)));
        Play("click Vega", "wait 2.1");
        Assert.True(IconAt("Vega") == Icon());
        Assert.Equal(1, Scene());
        Assert.Equal(0, MainStats.instance.Fuel);
    }

    [Fact]
    public void WithoutFoodTheNextMapLoadEndsTheGame()
    {
        MainStats.instance.UpdateResource(Change(1, -5));
        Play("click Vega", "wait 2.1");
        Assert.Equal(3, Scene());
        Assert.True(Universe.instance == null);
        Assert.Empty(Engine.objects);
    }

    [Fact]
    public void VolumeFadesWithDistanceFromThePlayer()
    {
        Assert.Equal(0.05f, Find("Vega").GetComponent<AudioSource>().volume, 0.0001f);
        Assert.Equal(0, Find("Haven").GetComponent<AudioSource>().volume);
    }
}
