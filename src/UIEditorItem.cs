using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the editor's variants/objects panel: shows an item's icon and picks it when its
/// toggle turns on.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class UIEditorItem : MonoBehaviour
{
    public Image icon;

    private UIEditorCategory category;
    private Toggle toggle;
    private int index;
    private bool selectable;

    #region Monobehaviour
    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChanged);
    }
    #endregion

    #region Public
    public void Initialize(UIEditorCategory category, int index)
    {
        this.category = category;
        this.index = index;
    }

    public void UpdateUI(LevelEditorItem item)
    {
        UpdateUI(item, false, true);
    }

    /// <summary>
    /// A null item hides the icon; an item that is not selectable is greyed out.
    /// </summary>
    public void UpdateUI(LevelEditorItem item, bool isObject, bool selectable)
    {
        this.selectable = item != null && selectable;
        icon.enabled = item != null;
        icon.sprite = item != null ? item.icon : null;
        icon.color = this.selectable ? toggle.colors.normalColor : toggle.colors.disabledColor;
        toggle.interactable = this.selectable;
    }

    public void Select()
    {
        toggle.isOn = true;
    }

    public bool IsSelectable()
    {
        return selectable;
    }

    public Toggle GetToggle()
    {
        return toggle;
    }
    #endregion

    private void OnValueChanged(bool isOn)
    {
        if (isOn)
        {
            category.ReplaceItem(index);
        }
    }
}
