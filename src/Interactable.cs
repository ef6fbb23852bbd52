/*
 * Base for objects the player can hover and interact with. SetHovering and SetInteract update
 * their flags and raise the matching events only when the time-of-day manager's current period
 * equals workTime or workTime is BOTH; otherwise the call does nothing. Hovering also switches the
 * outline, so an object hovered outside its period gets no highlight. Subclasses subscribe to the
 * events and drive these setters.
 */
using UnityEngine;

/* This class represents an object that cna be interacted by the player, inherits from monobehaviour */
public abstract class Interactable : MonoBehaviour
{
    #region Delegate Variables
    public System.Action OnInteract;
    public System.Action OnDisinteract;
    public System.Action OnHover;
    public System.Action OnHoverRelease;
    #endregion
    #region Variables
    [HideInInspector]
    public bool interacting;
    [HideInInspector]
    public bool hovering;
    [SerializeField]
    private Outline outline;
    public WorkTime workTime;
    #endregion


    #region SetupMethods
    // Start is called before the first frame update
    public virtual void Start()
    {
        // Falls back to an Outline on the same object when none was assigned. Start then clears
        // hover, which hides the outline only if the period check passes.
        if (outline == null)
        {
            outline = GetComponent<Outline>();
        }
        SetHovering(false);
    }
    #endregion

    #region OverrideMethods
    public virtual void SetInteract(bool interact)
    {
        if (TimeOfDayManager.Instance.timeOfDay == workTime || workTime == WorkTime.BOTH)
        {
            interacting = interact;

            if (interact)
            {
                OnInteract?.Invoke();
            }
            else
            {
                OnDisinteract?.Invoke();
            }
        }
    }
    #endregion
    #region Methods
    public void SetHovering(bool setHover)
    {
        if (TimeOfDayManager.Instance.timeOfDay == workTime || workTime == WorkTime.BOTH)
        {
            hovering = setHover;

            if (setHover)
            {
                OnHover?.Invoke();
            }
            else
            {
                OnHoverRelease?.Invoke();
            }

            SetOutline(setHover);

        }
    }


    private void SetOutline(bool setOutline)
    {
        outline.enabled = setOutline;
        
    }

    /* Sets the Outline component on this object and a reference in the class automatically when changing from editor */
    private void OnValidate()
    {
        // Adds an Outline with width 16 only when the object has none, so repeated validation does
        // not stack components.
        if (GetComponent<Outline>() == null)
        {
            outline = gameObject.AddComponent<Outline>();
            outline.OutlineWidth = 16;
        }
    }

    /// <summary>
    /// Clears hover before interaction so subscribers get their release events before the object
    /// goes away.
    /// </summary>
    private void OnDestroy()
    {
        SetHovering(false);
        SetInteract(false);
    }
    #endregion
}

public enum WorkTime
{
    BOTH,
    DAY,
    NIGHT
}
