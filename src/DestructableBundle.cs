/*
 * Keeps a list of paired visible and invisible meshes and switches them one entry at a time.
 * DestroyDestructable hides the first entry that is still shown. RestoreDestructable shows again
 * each entry whose invisible mesh is the given object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestructableBundle : MonoBehaviour
{
    #region Private Variables 
    [Serializable]
    class Destructable
    {
        public GameObject mesh;
        public GameObject invisibleMesh;
        public bool toggleStatus;

        /// <summary>
        /// Leaves exactly one of the two meshes active, and toggleStatus records which one, because
        /// DestroyDestructable reads the flag rather than the objects.
        /// </summary>
        public void Toggle(bool toggle)
        {
            mesh.SetActive(toggle);
            invisibleMesh.SetActive(!toggle);
            toggleStatus = toggle;
        }
    }

    [SerializeField] private List<Destructable> destructables;
    private Action OnDepleted;

    #endregion
    #region Public Methods
    public void DestroyDestructable()
    {
        bool destroyed = false;
        foreach(Destructable destructable in destructables)
        {
            if(destructable.toggleStatus == true)
            {
                destructable.Toggle(false);
                destroyed = true;
                // Stops at the first shown entry, so each call hides at most one; with none shown,
                // OnDepleted is not raised.
                break;
            }
        }
        if(destroyed)  
            OnDepleted?.Invoke();

    }
    #endregion
    public void RestoreDestructable(GameObject g)
    {
        foreach (Destructable destructable in destructables)
        {
            if (g == destructable.invisibleMesh)
            {
                destructable.Toggle(true);
            }
        }
    }

}
