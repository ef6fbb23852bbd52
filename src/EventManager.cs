/*
 * Keeps one shared instance that counts aggressiveness per resource type and listens for the night
 * signal from TimeOfDayManager; when night comes it only logs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EventManager : MonoBehaviour
{
    public static EventManager Instance;
    public int currentDay;
    public int woodAgressiveness;
    public int foodAgressiveness;

    public void Awake()
    {
 

        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        TimeOfDayManager.OnNight += StartNightEvents;
    }

    void OnDestroy()
    {
        // Removing the handler stops the static event from calling into this object after it is
        // destroyed.
        TimeOfDayManager.OnNight -= StartNightEvents;
    }

    public void IncreaseAgressiveness(ResourceManager.ResourceType resourceType)
    {
        // Only WOOD and FOOD raise a counter; any other type changes nothing.
        switch (resourceType)
        {
            case ResourceManager.ResourceType.WOOD:
                woodAgressiveness += 1;
                break;
            case ResourceManager.ResourceType.FOOD:
                foodAgressiveness += 1;
                break;
        }
    }

    private void StartNightEvents()
    {
        Debug.Log("Starting Night events");
    }
}
