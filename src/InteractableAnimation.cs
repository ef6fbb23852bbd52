using UnityEngine;

/// <summary>
/// Interactable that carries an Animator reference.
/// </summary>
public class InteractableAnimation : Interactable
{
    /* Animator to be referenced */
    public Animator anim;
}
