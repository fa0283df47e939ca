// Stand-in for the UI kit's popup opener: makes a copy of a popup prefab and opens it.
using UnityEngine;

namespace Ricimi
{
    public class PopupOpener : MonoBehaviour
    {
        public GameObject popupPrefab;

        private GameObject popup;

        /// <summary>Instantiates the prefab, activates the copy and opens its Popup.</summary>
        public void OpenPopup()
        {
            popup = Instantiate(popupPrefab);
            popup.SetActive(true);
            var component = popup.GetComponent<Popup>();
            if (component != null)
            {
                component.Open();
            }
        }

        /// <summary>The copy made by the last OpenPopup, or null before any.</summary>
        public GameObject GetPopup()
        {
            return popup;
        }
    }
}
