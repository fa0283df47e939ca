using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store area's popups as their scenes hold them.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// A popup holding T; each public Text or GameObject field of T is a child named after it (a Text
    /// shows that name). Fields set by setup are wired before the popup wakes.
    /// </summary>
    public static T MakePopup<T>(System.Action<T> setup = null) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<Popup>();
        var script = go.AddComponent<T>();
        foreach (var field in typeof(T).GetFields())
        {
            if (field.FieldType != typeof(Text) && field.FieldType != typeof(GameObject)) { continue; }
            var child = new GameObject(field.Name);
            child.transform.SetParent(go.transform, false);
            if (field.FieldType == typeof(GameObject)) { field.SetValue(script, child); continue; }
            var text = child.AddComponent<Text>();
            text.text = field.Name;
            field.SetValue(script, text);
        }
        setup?.Invoke(script);
        go.SetActive(true);
        return script;
    }

    /// <summary>The daily spin popup and its wheel of eight slots, 45 degrees each.</summary>
    public static CanvasSpin SpinPopup()
    {
        var root = new GameObject("SpinWheel");
        root.SetActive(false);
        var wheel = new GameObject("Wheel", typeof(AudioSource));
        wheel.transform.SetParent(root.transform, false);
        var handle = new GameObject("Handle", typeof(AudioSource));
        handle.transform.SetParent(root.transform, false);
        new GameObject("Stars", typeof(ParticleSystem)).transform.SetParent(root.transform, false);
        var spinWheel = root.AddComponent<SpinWheel>();
        spinWheel.wheel = wheel.transform;
        spinWheel.handle = handle.transform;
        spinWheel.rewards = new[] { 10, 20, 50, 15, 100, 25, 30, 250 };
        spinWheel.weights = new[] { 20f, 15f, 5f, 20f, 2f, 15f, 10f, 1f };
        spinWheel.textBonuses = new TextMesh[8];
        for (int i = 0; i < 8; i++)
        {
            var slot = new GameObject("Bonus" + i, typeof(MeshRenderer));
            slot.transform.SetParent(wheel.transform, false);
            spinWheel.textBonuses[i] = slot.AddComponent<TextMesh>();
        }
        root.SetActive(true);
        return MakePopup<CanvasSpin>(canvas =>
        {
            canvas.spinWheel = spinWheel;
            canvas.contentVideoSpin.SetActive(false);
        });
    }
}
