using UnityEngine;

/// <summary>
/// Holding the mouse on this object fills the shared progress bar; when it fills, the object
/// rebuilds a structure or yields a resource.
/// </summary>
public class InteractablePushButton : Interactable
{
    public enum InteractableType
    {
        RESOURCE,
        BUILD
    }

    #region Public Variables
    public float interactionRate;
    public InteractableType type;
    public ResourceManager.ResourceType resourceType;
    public float increaseAggresivenessChance;
    public int resourceAmmount;
    public DestructableBundle destructableBundle;
    public AudioClip actionSound;
    public AudioClip actionEndSound;
    #endregion
    #region Private Variables
    private AudioSource actionAudioSource;

    #endregion

    #region Setup Methods
    /// <summary>
    /// This function subscribes all the needed events to their actions
    /// </summary>
    public override void Start()
    {
        // Base Start must run first so the outline is found before any hover toggles it.
        base.Start();

        OnHover += OnHoverEnter;
        // HideUI also unsubscribes FinishedTask, so OnHoverExit repeats a removal that does
        // nothing the second time.
        OnHoverRelease += HideUI;
        OnHoverRelease += OnHoverExit;

        OnInteract += OnInteractEnter;
        OnDisinteract += OnDisinteractEnter;

        // Mouse events are global, so each handler checks hovering before acting.
        InputManager.Instance.OnMousePressed += OnMousePressed;
        InputManager.Instance.OnMouseReleased += OnMouseReleased;
    }
    #endregion

    #region Update Methods
    private void Update()
    {
        // Fill speed is interactionRate per second; at rate 0.5 the bar gains 0.5 each second of
        // holding.
        if (hovering && InputManager.Instance.MouseButtonPressed)
        {
            UIManager.Instance.FillProgressBar(interactionRate * Time.deltaTime);
        }
    }

    #region Action Methods
    /// <summary>
    /// This function changes the interaction value to true if the object is being hovered
    /// </summary>
    private void OnMousePressed()
    {
        if (hovering)
        {
            SetInteract(true);
        }
    }
    /// <summary>
    /// This Function cancels the interaction
    /// </summary>
    private void OnMouseReleased()
    {
        SetInteract(false);
    }
    /// <summary>
    /// This function subscribes the finished task method to the UI manager's progress finished action.
    /// </summary>
    private void OnHoverEnter()
    {
        // Only the hovered object listens, so a filled bar finishes just the object under the
        // pointer.
        UIManager.Instance.OnProgressFinished += FinishedTask;
    }
    /// <summary>
    /// This function unsubscribes the finished task method from the UI manager's progress finished action
    /// </summary>
    private void OnHoverExit()
    {
        UIManager.Instance.OnProgressFinished -= FinishedTask;
    }
    private void OnInteractEnter()
    {
        if(actionSound!=null)
            actionAudioSource=AudioManager.Instance.PlaySound(actionSound, 1.0f,true);
    }

    private void OnDisinteractEnter()
    {
        // The loop flag is cleared before stopping so the source is not replayed as a loop.
        if(actionAudioSource!=null)
        {
            actionAudioSource.loop = false;
            actionAudioSource.Stop();
        }

        
    }
    /// <summary>
    /// This function finishes the task once the progress bar is maxed up: it restores a build or gathers the resource and destroys the pushbutton
    /// </summary>
    private void FinishedTask()
    {
        // Unsubscribes input first so a press during the end sequence cannot start a new
        // interaction.
        InputManager.Instance.OnMousePressed -= OnMousePressed;
        InputManager.Instance.OnMouseReleased -= OnMouseReleased;
        SetHovering(false);

        // Stops the action loop directly, since SetHovering does not end the interaction.
        OnDisinteractEnter();
        if (actionEndSound != null)
            AudioManager.Instance.PlaySound(actionEndSound, 1.0f);


        // Build targets stay in the scene and are only made visible again in the bundle.
        if (type == InteractableType.BUILD)
        {
            destructableBundle.RestoreDestructable(gameObject);

            return;
        }
        ResourceManager.Instance.AddResource(resourceType, resourceAmmount);
        // With a chance of 0.25, about one gather in four raises aggressiveness for that resource.
        if (Random.Range(0f, 1f) <= increaseAggresivenessChance)
        {
            EventManager.Instance.IncreaseAgressiveness(resourceType);
        }
        Destroy(gameObject);

    }
    /// <summary>
    /// This function hides the ui from the object
    /// </summary>
    private void HideUI()
    {
        UIManager.Instance.HideProgressBar();
        UIManager.Instance.OnProgressFinished -= FinishedTask;
    }
    /// <summary>
    /// This function hides the ui when the object is destroyed
    /// </summary>
    private void OnDestroy()
    {
        HideUI();
    }
    #endregion
    #endregion
}
