// What waits at a solar system: a problem with options, each option with its results
[System.Serializable]
public class SpaceEvent
{
    public string problemTitle, problemText;
    public Option[] options;
}

[System.Serializable]
public class Option
{
    public string optionText;
    public Result[] results;
}

[System.Serializable]
public class Result
{
    // A ResourceType: 0 Credits, 1 Food, 2 Fuel, 3 Population
    public int optionResourceType;
    public int amount;
    public string text;
}
