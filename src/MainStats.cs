using UnityEngine.SceneManagement;

// The ship's resources; not part of any scene, so they last across scene loads
public class MainStats
{
    public static MainStats instance = new MainStats();
    // Credits, Food, Fuel, Population, as in ResourceType
    int[] resources = { 10, 5, 5, 5 };

    public int Credits => resources[0];
    public int Food => resources[1];
    public int Fuel => resources[2];
    public int Population => resources[3];

    // Adds the result's amount to its resource, unless that would go below 0
    public bool UpdateResource(Result result)
    {
        int newAmount = resources[result.optionResourceType] + result.amount;
        if (newAmount < 0)
            return false;
        resources[result.optionResourceType] = newAmount;
        return true;
    }
    // The crew dies without Food or Population; scene 3 is the game over screen
    public void CheckForDeath()
    {
        if (Food <= 0 || Population <= 0) {
            SceneManager.LoadScene(3);
        }
    }
}
