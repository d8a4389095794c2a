/*
 * Shows what waits at the location the player has just reached: Start reads Universe's current
 * location and opens either the win screen or a problem window, pausing time. The problem text is
 * revealed one character at a time by a coroutine that waits in real time, so it keeps running
 * while timeScale is 0, and a left click skips to the full text. Option buttons are built only
 * after typing finishes. Clicking one applies its results through MainStats, closes the window,
 * refreshes the resource labels and types out the result texts. The shared fields i,
 * textTickerDone and doneTyping link the typing coroutine to TypeWriter and to the button
 * building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBuilder : MonoBehaviour
{
    public GameObject optionButtonPrefab, optionsPanel;
    public Text problemText, titleBarText, foodText, fuelText, creditsText, populationText;
    /// <summary>
    /// Singleton set in Awake; a second UIBuilder logs an error and destroys its own object.
    /// </summary>
    public static UIBuilder instance;
    public GameObject eventUIScreen, eventUIResultScreen, winEventUIScreen;
    public Transform resultPanelTransform;
    public GameObject resultTextPrefab, escapeMenu, resultTextGo;
    /// <summary>
    /// Option buttons made for the current event; DestroyOldUIElements empties the list and
    /// destroys them once an option is picked.
    /// </summary>
    List<GameObject> objectsToDestroy = new List<GameObject>();
    /// <summary>
    /// Index of the last character typed; StartTyping resets it to -1 and TypeWriter advances it.
    /// </summary>
    int i;
    /// <summary>
    /// Set by a left click during typing so StartTyping shows the whole text at once.
    /// </summary>
    bool interuptTypingEffect;
    public AudioSource tickerSoundSource;
    bool doneTyping;
    public float waitBetweenLettersTyped = 0.1f;
    /// <summary>
    /// Starts true so clicks before any typing request nothing.
    /// </summary>
    bool textTickerDone = true;

    private void Awake()
    {
        if (instance == null) {
            instance = this;
        } else {
            Debug.LogError("Multiple instances of UIBuilder!");
            Destroy(this.gameObject);
        }
        escapeMenu.SetActive(false);
        eventUIScreen.SetActive(false);
        this.UpdateResourceUI();
    }
    private void Start()
    {
        // Each arrival loads a map scene, so this shows what waits at the system reached
        TravelLocation solarSystem = Universe.instance.currentSolarSystem;
        if (solarSystem.isDestination)
            this.BuildWinEventWindow();
        else if (solarSystem.spaceEvent != null)
            this.BuildEventWindow(solarSystem.spaceEvent);
    }
    private void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape toggles the menu; time is paused while it is open and resumed when it closes
            // if no other window is open.
            escapeMenu.SetActive(!escapeMenu.activeInHierarchy);
            if (escapeMenu.activeInHierarchy) {
                Time.timeScale = 0;
            }
            else if (!eventUIScreen.activeInHierarchy && !eventUIResultScreen.activeInHierarchy && !winEventUIScreen.activeInHierarchy)
                Time.timeScale = 1;
        }
        // A click only raises the skip request; the typing coroutine applies it on its next step.
        if (Input.GetMouseButtonDown(0)) {
            if (!textTickerDone) {
                if (!interuptTypingEffect) {
                    interuptTypingEffect = true;
                }
            }
        }
    }
    public void BuildEventWindow(SpaceEvent spaceEvent)
    {
        Time.timeScale = 0;
        eventUIScreen.SetActive(true);

        titleBarText.text = spaceEvent.problemTitle;

        StartCoroutine(StartTypingProblem(problemText, spaceEvent));
    }
    /// <summary>
    /// Returns outputString plus the next character and flags textTickerDone at the last one;
    /// StartTyping passes null, so the result is just that character. Example: for "Hi", the first
    /// call sets i=0 and gives "H", the second sets i=1, gives "i" and ends typing.
    /// </summary>
    string TypeWriter(string text, string outputString)
    {
                
        i++;
        outputString += text[i];

        if (i == text.Length - 1) {
            textTickerDone = true;
        }

        return outputString;
    }
    IEnumerator StartTypingProblem(Text uiText, SpaceEvent spaceEvent)
    {
        // Cleared before both coroutines start so the buttons wait for this text and not for one
        // typed earlier.
        doneTyping = false;
        StartCoroutine(StartTyping(uiText, spaceEvent.problemText));
        StartCoroutine(BuildOptionButtons(spaceEvent));
        yield return null;
    }
    /// <summary>
    /// Reveals resultText one character every waitBetweenLettersTyped real seconds and plays the
    /// ticker sound each step. On a skip the full text replaces the partial one, and the loop ends
    /// after one more wait.
    /// </summary>
    IEnumerator StartTyping(Text uiText, string resultText)
    {
        i = -1;
        string outputString = null;
        string tempString = string.Empty;
        textTickerDone = false;
        interuptTypingEffect = false;

        while (!textTickerDone) {
            // tempString builds up everything shown so far from the single characters TypeWriter
            // returns.
            tempString += TypeWriter(resultText, outputString);
            uiText.text = tempString;
            tickerSoundSource.Play();
            if (interuptTypingEffect) {
                uiText.text = resultText;
                textTickerDone = true;
                doneTyping = true;
            }
            yield return new WaitForSecondsRealtime(waitBetweenLettersTyped);
        }
        doneTyping = true;
    }
    IEnumerator BuildOptionButtons(SpaceEvent spaceEvent)
    {

        // Polls once per frame until StartTyping sets doneTyping.
        while (!doneTyping) {
            yield return null;
        }
        // Loops through each response option and creates a button for it
        foreach (Option option in spaceEvent.options) {
            GameObject newButton = Instantiate(optionButtonPrefab);
            objectsToDestroy.Add(newButton);
            newButton.transform.SetParent(optionsPanel.transform);
            // Formats the displayed results for each option
            string buttonString = option.optionText;
            // Example: option "Trade" with results 2 Food and -1 Fuel shows "Trade ( +2 Food -1
            // Fuel)"; only positive amounts get a plus sign.
            if (option.results.Length > 0) {
                buttonString += " (";
                
                foreach (Result result in option.results) {
                    buttonString += " ";
                    if (result.amount > 0) {
                        buttonString += "+";
                    }
                    buttonString += result.amount + " " + (ResourceType)result.optionResourceType;
                }
                buttonString += ")";
            }
            newButton.GetComponentInChildren<Text>().text = buttonString;
            // The lambda captures this iteration's option, so each button applies its own results.
            newButton.GetComponent<Button>().onClick.AddListener(() => {
                ButtonTask(option.results);
            } );
        }
        yield return null;
        // Runs one frame after the buttons are added, so the canvas layout is rebuilt to include
        // them.
        Canvas.ForceUpdateCanvases();
    }
    
    public void BuildWinEventWindow()
    {
        Time.timeScale = 0;
        winEventUIScreen.SetActive(true);
    }
    /// <summary>
    /// Destroys buttons from the front until the list is empty; with an empty list it does nothing.
    /// </summary>
    public void DestroyOldUIElements() {
        while(true) {
            if (objectsToDestroy.Count == 0) {
                break;
            }
            Destroy(objectsToDestroy[0]);
            objectsToDestroy.RemoveAt(0);
            if (objectsToDestroy.Count <= 0) {
                break;
            }
        }
    }

    public void ResumeTime()
    {
        Time.timeScale = 1;
    }
    /// <summary>
    /// Handler for every option button: applies each result through MainStats, closes the event
    /// window, resumes time, removes the buttons, refreshes the labels, then opens the result
    /// window, which pauses time again if there is text to show.
    /// </summary>
    public void ButtonTask(Result[] results)
    {
        foreach (Result result in results) {
            MainStats.instance.UpdateResource(result);
        }
        eventUIScreen.SetActive(false);
        this.ResumeTime();
        this.DestroyOldUIElements();
        this.UpdateResourceUI();
        this.BuildResultWindow(results);
    }
    void BuildResultWindow(Result[] results)
    {
        // Options without results skip the result screen, so time stays running.
        if (results.Length == 0)
            return;

        Time.timeScale = 0;
        eventUIResultScreen.SetActive(true);
        string resultString = string.Empty;
        // Loops through each result and appends it in a new line in the result string
        foreach (Result r in results) {
            resultString += r.text;
            // Each result gets its own paragraph, separated by a blank line.
            resultString += "\n\n";
        }
        StartCoroutine(StartTyping(resultTextGo.GetComponent<Text>(), resultString));
    }
    /// <summary>
    /// Copies the four MainStats values into their labels; called from Awake and after each chosen
    /// option.
    /// </summary>
    public void UpdateResourceUI()
    {
        MainStats stats = MainStats.instance;
        foodText.text = stats.Food.ToString();
        fuelText.text = stats.Fuel.ToString();
        creditsText.text = stats.Credits.ToString();
        populationText.text = stats.Population.ToString();
        Canvas.ForceUpdateCanvases();
    }
}
