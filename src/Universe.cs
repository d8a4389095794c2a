/*
 * Keeps the player's current location across scene loads in a persistent singleton and draws the
 * travel routes. Clicking a location starts travel only if a route links it to the current one.
 * The icon then slides there over two seconds, one fuel is charged, and if MainStats accepts the
 * cost DebugSceneSwitcher swaps scenes, where UIBuilder reads currentSolarSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

enum ResourceType
{
    Credits, Food, Fuel, Population
}

// Universe class keeps track of current solar system and creates a map for travel
public class Universe : MonoBehaviour
{
    public GameObject playerIcon, routeLinePrefab;
    TravelLocation[] solarSystems;
    public TravelLocation currentSolarSystem;
    [System.Serializable]
    public struct Route
    {
        public TravelLocation point1, point2;
    }
    /// <summary>
    /// Links between locations; IsTravelPossible accepts either direction of a route.
    /// </summary>
    public Route[] map;
    public static Universe instance;
    Vector3 iconOffset = new Vector3(0.25f, -0.25f, 0);
    public bool isTraveling;

    void Awake()
    {
        MainStats.instance.CheckForDeath();

        // The first Universe survives scene loads; later copies destroy themselves, so the current
        // location persists.
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            Destroy(this.gameObject);
        }

        // Removed again in OnDestroy.
        SceneManager.activeSceneChanged += DestroyOnMenuScreen;
        playerIcon.transform.position = currentSolarSystem.transform.position + iconOffset;
        this.GenerateJumpRouteVisuals();
    }
    void DestroyOnMenuScreen(Scene oldScene, Scene newScene)
    {
        // Destroys the persistent Universe when the active scene changes to build index 0 or 3.
        if (newScene.buildIndex == 0 || newScene.buildIndex == 3) {
            Destroy(this.gameObject);
        }
    }
    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= DestroyOnMenuScreen;
    }
    void JumpToSolarSystem()
    {
        isTraveling = false;
        Result fuelCost = new Result();
        // Every jump costs 1 fuel; the scene swaps only when UpdateResource returns true.
        fuelCost.optionResourceType = (int)ResourceType.Fuel;
        fuelCost.amount = -1;
        if (MainStats.instance.UpdateResource(fuelCost))
            FindObjectOfType<DebugSceneSwitcher>().SwapScenes();
    } 
    void GenerateJumpRouteVisuals()
    {
        // Loops every link on the map and generates a linerenderer between the two TravelLocations
        foreach (Route route in map) {
            GameObject routeObject = Instantiate(routeLinePrefab);
            routeObject.transform.parent = this.transform;
            LineRenderer lr = routeObject.GetComponent<LineRenderer>();
            lr.SetPosition(0, route.point1.transform.position);
            lr.SetPosition(1, route.point2.transform.position);
        }
    }
    IEnumerator MovePlayerIcon()
    {
    	Vector3 startPos = playerIcon.transform.position;
    	Vector3 newPos = currentSolarSystem.transform.position + iconOffset;
    	float journeyTime = 2.0f;
    	float startTime = Time.time;
    	// Slerp clamps the fraction at 1, so after journeyTime the icon lands exactly on newPos
    	// and the equality check ends the loop. Example: one second in, the fraction is 0.5.
    	// Time.time is scaled, so the move stalls while time is paused.
    	while (true) {
        	float fracComplete = (Time.time - startTime) / journeyTime;
        	playerIcon.transform.position = Vector3.Slerp(startPos, newPos, fracComplete);
            if (playerIcon.transform.position == newPos) {
                JumpToSolarSystem();
                break;
            } else {
        		yield return null;
            }
    	}
    }
    public bool IsTravelPossible(TravelLocation point1, TravelLocation point2) {

        // A location is never linked to itself.
        if (point1 == point2) return false;

        foreach (Route route in map) {
            if (point1 == route.point1 && point2 == route.point2) {
                return true;
            }
            if (point1 == route.point2 && point2 == route.point1) {
                return true;
            }
        }
        return false;
    }
    // Used when player clicks on solarsystem
    public void TravelToSolarSytem(TravelLocation solarSystem)
    {
        if (IsTravelPossible(solarSystem, currentSolarSystem)) {
            isTraveling = true;
            currentSolarSystem.LeftBehind();
            // Updated before the move starts, so MovePlayerIcon heads for the new location.
            currentSolarSystem = solarSystem;
            StartCoroutine(MovePlayerIcon());
        }
    }
}
