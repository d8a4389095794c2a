using UnityEngine;

// One solar system on the map
public class TravelLocation : MonoBehaviour
{
    public SpaceEvent spaceEvent;
    public bool isDestination;

    // Used when player clicks on solarsystem
    void OnMouseDown()
    {
        if (!Universe.instance.isTraveling) {
            Universe.instance.TravelToSolarSytem(this);
        }
    }
    // The event here has been met, so it is not raised again
    public void LeftBehind()
    {
        spaceEvent = null;
    }
}
