/*
 * Drives the HUD: a progress bar that appears on demand and signals when full, resource counters,
 * and a full-screen overlay whose color fades over several frames before OnFadeEnded is raised.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{ 
    public static UIManager Instance;
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private TextMeshProUGUI foodQuantity;
    [SerializeField]
    private TextMeshProUGUI woodQuantity;
    [SerializeField]
    private Image FadeLayer;
    [SerializeField]
    private TextMeshProUGUI time;


    public System.Action OnProgressFinished;
    public System.Action OnFadeEnded;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        OnProgressFinished += OnProgressFinishedDebug;
    }

    public void FillProgressBar(float rate)
    {
        if (!progressBar.gameObject.activeInHierarchy)
        {
            progressBar.gameObject.SetActive(true);
        }
        progressBar.value += rate;
        // Slider clamps its value to maxValue, so a rate that overshoots still lands exactly on it
        // and fires the event; each further call while full fires it again.
        if(progressBar.value == progressBar.maxValue)
        {
            OnProgressFinished?.Invoke();
        }
    }

    public void HideProgressBar()
    {
        if (progressBar != null)
        {
            progressBar.gameObject.SetActive(false);
            // Resetting to 0 makes the next fill start empty.
            progressBar.value = 0;
        }
    }

    private void OnProgressFinishedDebug()
    {
        Debug.Log("Finished Task");
    }

    public void FadeToColor(Color color)
    {
        StartCoroutine(FadeToColorCoroutine(color));
    }

    IEnumerator FadeToColorCoroutine(Color color)
    {
        Debug.Log("Fading to color r:" + color.r + "g:" + color.g + "b:" + color.b + "a:" + color.a);
        // MoveTowards moves the RGBA vector at most 1.5 units per second; fading from clear black
        // to opaque black changes only alpha from 0 to 1, taking about 0.67 seconds.
        while (FadeLayer.color != color)
        {
            FadeLayer.color = Vector4.MoveTowards(FadeLayer.color, color, 1.5f * Time.deltaTime);
            yield return null;
        }
        Debug.Log("Fade ended");
        OnFadeEnded?.Invoke();
    }

    public void ModifyResource(ResourceManager.ResourceType type, int Quantity)
    {
        // Only WOOD and FOOD have counters; the text shows the total passed in, not a change.
        switch (type)
        {
            case ResourceManager.ResourceType.WOOD:
                woodQuantity.SetText(Quantity.ToString());
                break;
            case ResourceManager.ResourceType.FOOD:
                foodQuantity.SetText(Quantity.ToString());
                break;
        }
    }
}
