using UnityEngine;

public class InteractableScenePortal : Interactable
{
    public int scene;
    public int soundEnter=0;
    public SoundPlayer player;
    // Start is called before the first frame update
    /// <summary>
    /// This function subscribes the Hover, and Hover Release actions
    /// </summary>
    public override void Start()
    {
        base.Start();

        OnHoverRelease += OnHoverReleaseAction;
        OnHover += OnHoverAction;
    }
    #region Action Methods
    /// <summary>
    /// This function changes the game scene using the game manager instance method: Changescene
    /// </summary>
    void ChangeScene()
    {
        player.PlaySound(soundEnter);
        Debug.Log("Changing Scene to scene : " + scene);
        // The scene is picked by build index.
        GameManager.Instance.ChangeScene(scene);
    }
    /// <summary>
    /// This function subscribes the change scene method to OnMousePressed Action in the inputmanager instance.
    /// </summary>
    void OnHoverAction()
    {
        // Subscribed on hover and removed on release, so a click loads the scene only while aimed
        // at the portal.
        InputManager.Instance.OnMousePressed += ChangeScene;
    }
    /// <summary>
    /// This function Unsubscribes the change scene method from the OnMousePressed Action in the inputmanager instance.
    /// </summary>
    void OnHoverReleaseAction()
    {
        InputManager.Instance.OnMousePressed -= ChangeScene;
    }
    #endregion

}
