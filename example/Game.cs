// Plays Unity's part: builds the scenes, runs the frames, turns typed commands into clicks and keys
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Each input line is one command, and the screen is printed after each; the loop ends at the
    /// end of input.
    /// </summary>
    static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) {
            Command(line);
            Console.Write(Screen());
        }
    }

    // A fresh game in scene 1, with its first frame run
    public static void Start()
    {
        // This is set before Engine.Start, because its scene load calls buildScene at once.
        Engine.buildScene = BuildScene;
        Engine.Start(1);
        // Loading a scene only sends Awake. This frame sends Start and Update to the new
        // behaviours before the first screen is printed.
        Engine.Frame(false, false, null);
        Console.Write(Screen());
    }

    public static void Command(string line)
    {
        // The split gives at most two parts: "click Fly on" gives ["click", "Fly on"], so a label
        // with spaces stays whole.
        string[] words = line.Split(' ', 2);
        // A bare click is a mouse press on nothing. A click whose target is not found falls
        // through to unknown. "wait 0.2" runs Ceiling(0.2 × 30) = 6 frames, a wait of 0 or less
        // runs none, and "wait" with no number is unknown.
        if (line == "click")
            Engine.Frame(false, true, null);
        else if (words[0] == "click" && Find(words[1]) is GameObject target)
            Engine.Frame(false, true, target);
        else if (line == "escape")
            Engine.Frame(true, false, null);
        else if (words[0] == "wait" && float.TryParse(words[^1], out float seconds))
            for (int frames = (int)Math.Ceiling(seconds * 30); frames > 0; frames--)
                Engine.Frame(false, false, null);
        else
            Console.WriteLine("unknown: " + line);
    }

    // The active Button whose label starts with name, else the active object of that name
    static GameObject Find(string name)
    {
        // Only objects active in the hierarchy count, so children of hidden screens can't be
        // clicked.
        var shown = Engine.objects.Where(o => o.activeInHierarchy).ToList();
        // Buttons win over names and match by label prefix, so "click Rescue" finds "Rescue ( +2
        // Population -2 Food)". Other objects need their exact name, as in "click Vega".
        return shown.FirstOrDefault(o => o.GetComponent<Button>() != null && o.GetComponentInChildren<Text>().text.StartsWith(name))
            ?? shown.FirstOrDefault(o => o.name == name);
    }

    static string Screen()
    {
        // The screen is one header line, then an indented line for each shown Text, route line,
        // Player-tagged object and AudioSource, in Engine.objects order. An object with several of
        // these gets several lines.
        string screen = $"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex}, timeScale {Time.timeScale}\n";
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
            if (o.GetComponent<Text>() is Text text)
                screen += $"  {o.name}: {text.text}\n";
            if (o.GetComponent<LineRenderer>() is LineRenderer line)
                screen += $"  route {line.start} - {line.end}\n";
            if (o.tag == "Player")
                screen += $"  player at {o.transform.position}\n";
            if (o.GetComponent<AudioSource>() is AudioSource audio)
                screen += $"  {o.name} volume {audio.volume:0.###}\n";
        }
        return screen;
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        // With no parent this sets null, leaving a root object; the GameObject constructor has
        // already added it to Engine.objects.
        o.transform.SetParent(parent?.transform);
        return o;
    }
    static Text MakeText(string name, GameObject parent, string text = "")
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }
    // A screen with a Text that names it
    static GameObject MakeScreen(string name, GameObject canvas, bool shown = true)
    {
        GameObject screen = Make(name, canvas);
        MakeText("Screen", screen, name);
        // Hiding the screen also hides its Text and any children added later, since
        // activeInHierarchy checks each parent.
        screen.SetActive(shown);
        return screen;
    }
    static TravelLocation MakeSystem(string name, GameObject map, float x, float y, SpaceEvent spaceEvent)
    {
        GameObject system = Make(name, map);
        system.transform.position = new Vector3(x, y, 0);
        system.AddComponent<AudioSource>();
        system.AddComponent<VolumeBasedOnDistance>();
        TravelLocation location = system.AddComponent<TravelLocation>();
        location.spaceEvent = spaceEvent;
        return location;
    }
    /// <summary>
    /// This is public so tests can change resources directly. resourceType indexes MainStats'
    /// resources, 0 Credits to 3 Population, and amount may be negative.
    /// </summary>
    public static Result Gain(int resourceType, int amount, string text = null) =>
        new Result { optionResourceType = resourceType, amount = amount, text = text };
    static Option Choice(string optionText, params Result[] results) =>
        new Option { optionText = optionText, results = results };
    static SpaceEvent Event(string title, string text, params Option[] options) =>
        new SpaceEvent { problemTitle = title, problemText = text, options = options };
    static Universe.Route Link(TravelLocation point1, TravelLocation point2) =>
        new Universe.Route { point1 = point1, point2 = point2 };

    // Scenes 1 and 2 are the map scene; 0 (main menu) and 3 (game over) are empty
    static void BuildScene(int buildIndex)
    {
        if (buildIndex != 1 && buildIndex != 2)
            return;
        // Prefabs are assets, not part of the scene
        int sceneStart = Engine.objects.Count;
        GameObject routeLine = Make("Route line");
        routeLine.AddComponent<LineRenderer>();
        GameObject optionButton = Make("Option");
        optionButton.AddComponent<Button>();
        MakeText("Label", optionButton);
        // Route line, Option and its Label (three objects) are taken back out of Engine.objects,
        // so Find, Screen and Engine's frames never see them; they serve only as originals for
        // Instantiate.
        Engine.objects.RemoveRange(sceneStart, Engine.objects.Count - sceneStart);

        GameObject map = Make("Universe");
        Universe universe = map.AddComponent<Universe>();
        // Each Gain is (resource, amount, text), so Rescue gives Population +2 and Food -2.
        TravelLocation sol = MakeSystem("Sol", map, -25.25f, 0.25f, Event("Wreck", "A wreck calls.",
            Choice("Rescue", Gain(3, 2, "Two join."), Gain(1, -2, "They eat.")),
            Choice("Salvage", Gain(0, 3, "Scrap sold.")),
            Choice("Fly on")));
        TravelLocation vega = MakeSystem("Vega", map, -25, 25, Event("Trader", "A trader calls.",
            Choice("Trade", Gain(1, 2, "Food bought."), Gain(2, -1, "Fuel paid.")),
            Choice("Leave")));
        TravelLocation rigel = MakeSystem("Rigel", map, 10, 20, Event("Plague", "A fever spreads.",
            Choice("Quarantine", Gain(3, -2, "Two die.")),
            Choice("Feed the sick", Gain(1, -5, "The food is gone."))));
        // Haven has no event and is the only destination.
        TravelLocation haven = MakeSystem("Haven", map, 40, 0, null);
        haven.isDestination = true;
        universe.currentSolarSystem = sol;
        // There are four routes: Sol links to Vega and Rigel, and Haven is reached only from
        // Rigel.
        universe.map = new[] { Link(sol, vega), Link(sol, rigel), Link(vega, rigel), Link(rigel, haven) };
        universe.playerIcon = Make("Ship", map);
        // The tag is what makes Screen print the ship's position.
        universe.playerIcon.tag = "Player";
        universe.routeLinePrefab = routeLine;
        Make("Scene switcher").AddComponent<DebugSceneSwitcher>();

        GameObject canvas = Make("Canvas");
        // UIBuilder's fields are filled after AddComponent. That is in time, because Engine sends
        // Awake only after this method returns.
        UIBuilder ui = canvas.AddComponent<UIBuilder>();
        ui.creditsText = MakeText("Credits", canvas);
        ui.foodText = MakeText("Food", canvas);
        ui.fuelText = MakeText("Fuel", canvas);
        ui.populationText = MakeText("Population", canvas);
        ui.eventUIScreen = MakeScreen("Event", canvas);
        ui.titleBarText = MakeText("Title", ui.eventUIScreen);
        ui.problemText = MakeText("Problem", ui.eventUIScreen);
        ui.optionsPanel = Make("Options", ui.eventUIScreen);
        // The result and win screens start hidden, while the event and pause screens start shown.
        ui.eventUIResultScreen = MakeScreen("Result", canvas, false);
        ui.resultTextGo = MakeText("Results", ui.eventUIResultScreen).gameObject;
        GameObject ok = Make("OK", ui.eventUIResultScreen);
        MakeText("Label", ok, "OK");
        // Clicking OK hides the result screen and resumes time.
        ok.AddComponent<Button>().onClick.AddListener(() => {
            ui.eventUIResultScreen.SetActive(false);
            ui.ResumeTime();
        });
        ui.winEventUIScreen = MakeScreen("You won", canvas, false);
        ui.escapeMenu = MakeScreen("Paused", canvas);
        ui.optionButtonPrefab = optionButton;
        ui.tickerSoundSource = Make("Ticker", canvas).AddComponent<AudioSource>();
    }
}
