using UnityEngine;

/// <summary>
/// A buddy model: its name, skins (one material each) and the layer it is drawn on.
/// </summary>
public class PlayerCustomizer : MonoBehaviour
{
    public string displayName;
    public Material[] skins;

    public void ChangeSkin(int index)
    {
        foreach (Renderer rend in GetComponentsInChildren<Renderer>(true))
        {
            rend.sharedMaterial = skins[index];
        }
    }

    public Animator GetAnimator()
    {
        return GetComponentInChildren<Animator>(true);
    }

    public void ChangeVisibility(bool visible)
    {
        foreach (Renderer rend in GetComponentsInChildren<Renderer>(true))
        {
            rend.enabled = visible;
        }
    }

    public void SetLayer(int layer)
    {
        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = layer;
        }
    }
}
