// Stand-in for the UI kit's animated button: a plain button (no press animation) that can be pressed from code.
using UnityEngine.UI;

namespace Ricimi
{
    public class AnimatedButton : Button
    {
        /// <summary>Clicks the button: onClick runs when it is interactable and shown.</summary>
        public void Press()
        {
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }
}
