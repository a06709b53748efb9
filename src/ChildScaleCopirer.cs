/*
 * Copies each child's local scale onto the same-indexed child of every target transform, once each
 * time Click is ticked, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChildScaleCopirer : MonoBehaviour {
    public bool Click = false;
    [SerializeField] Transform[] CopyChildScalesTo;
    int Count;

     void Start() {
        Count = transform.childCount;
        Debug.Log("fok");
    }

    void Update() {
        if (Click) {
            // Clearing the flag first makes each tick copy once rather than every frame.
            Click = false;
            Debug.Log("Kopirung");
            CopyScales();
        }
    }

    void CopyScales() {
        Count = transform.childCount;
        for (int i = 0; i < CopyChildScalesTo.Length; i++) {
            for (int j = 0; j < Count; j++) {
                // Children are matched by index, so every target needs at least as many children
                // as this object.
                CopyChildScalesTo[i].GetChild(j).localScale = transform.GetChild(j).localScale;
            }
        }
    }
}
