/*
 * Casts a ray forward from this object each frame, up to maxDistance, and tracks the Interactable
 * it last hovered. Hover is turned on for a newly hit one and off for the previous one.
 */
using UnityEngine;

public class PlayerPointer : MonoBehaviour
{
    public float maxDistance;
    #region Private Variables
    private Interactable interactable;
    #endregion

    #region Graphical Methods
    private void OnDrawGizmosSelected()
    {
        // This vector will represent a line 
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * maxDistance);
    }
    #endregion
    #region Update Methods
    void Update()
    {
        #region Raycast Methods


        // if the raycast hits a collider, the interactable will hover, and if it's not, the variable will go to null
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out RaycastHit hit, maxDistance))
        {
           
            
            Interactable hitInteractable = hit.collider.GetComponent<Interactable>();
            // Releases the previous target before replacing it, so moving straight from one
            // interactable to another never leaves both hovered.
            if (interactable != null && interactable != hitInteractable && interactable.hovering)
                interactable.SetHovering(false);
            interactable = hitInteractable;
            // A hit collider without an Interactable leaves the field null. The hovering check
            // avoids raising OnHover again every frame.
            if (interactable && !interactable.hovering)
            {
                interactable.SetHovering(true);

            }
        }
        else
        {
            if (interactable != null && interactable.hovering)
            {
                interactable.SetHovering(false);
                interactable = null;

            }

        }
        #endregion

    }
    #endregion
}
