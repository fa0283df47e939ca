// Stand-in for the engine's UI components (UnityEngine.UI), as plain state: nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
        /// <summary>
        /// Unity's default block also sets the highlighted, pressed and selected colours, a colour
        /// multiplier and a fade duration; only these two colours exist here.
        /// </summary>
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool> { }
        private bool isOnValue;
        private ToggleGroup groupValue;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => groupValue;
            set { groupValue?.toggles.Remove(this); groupValue = value; value?.toggles.Add(this); if (isOnValue) { value?.NotifyToggleOn(this); } }
        }
        /// <summary>Turning it on turns the rest of its group off; a change raises onValueChanged.</summary>
        public bool isOn
        {
            get => isOnValue;
            set
            {
                if (isOnValue == value) { return; }
                if (!value && groupValue != null && !groupValue.allowSwitchOff && !groupValue.switching && groupValue.ActiveCount() == 1) { return; }
                isOnValue = value;
                if (value) { groupValue?.NotifyToggleOn(this); }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        internal bool switching;
        public bool allowSwitchOff;

        internal int ActiveCount() { int n = 0; foreach (var t in toggles) { if (t.isOn) { n++; } } return n; }
        public void NotifyToggleOn(Toggle toggle)
        {
            switching = true;
            foreach (var t in toggles.ToArray()) { if (t != toggle) { t.isOn = false; } }
            switching = false;
        }
        public IEnumerable<Toggle> ActiveToggles() => toggles.FindAll(t => t.isOn);
        public void SetAllTogglesOff()
        {
            switching = true;
            foreach (var t in toggles.ToArray()) { t.isOn = false; }
            switching = false;
        }
    }

    public class Scrollbar : Selectable
    {
        [System.Serializable]
        public class ScrollEvent : UnityEvent<float> { }
        private float valueValue;
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float value { get => valueValue; set { float v = Mathf.Clamp01(value); if (v != valueValue) { valueValue = v; onValueChanged.Invoke(v); } } }
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    /// <summary>Routes no device input here; the game turns it off to block input.</summary>
    public class EventSystem : UIBehaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [System.Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) { l(); } }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) { l(arg0); } }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    /// <summary>Sends nothing; keeps each event it was given, for the host to read.</summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, object>> sent = new List<KeyValuePair<string, object>>();

        static Analytics() { Engine.reset += () => sent.Clear(); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            sent.Add(new KeyValuePair<string, object>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            // Keeps only the product id and amount and drops the currency, receipt and signature;
            // it returns Ok in every case.
            sent.Add(new KeyValuePair<string, object>(productId, amount));
            return AnalyticsResult.Ok;
        }
    }
}
