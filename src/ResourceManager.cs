using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stock of each resource and shows every new total on the UI.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public enum ResourceType
    {
        WOOD,
        FOOD
    }

    public static ResourceManager Instance;

    private Dictionary<ResourceType, int> stock = new Dictionary<ResourceType, int>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void AddResource(ResourceType type, int amount)
    {
        stock.TryGetValue(type, out int total);
        total += amount;
        stock[type] = total;
        UIManager.Instance.ModifyResource(type, total);
    }
}
