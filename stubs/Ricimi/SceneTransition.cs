// Stand-in for the UI kit's scene transition: loads the scene at once, without the fade.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ricimi
{
    public class SceneTransition : MonoBehaviour
    {
        public string scene;
        /// <summary>Length of the fade; kept for the scene data, no fade is drawn.</summary>
        public float duration = 1f;
        /// <summary>Colour of the fade; kept for the scene data, no fade is drawn.</summary>
        public Color color = Color.black;

        public void PerformTransition()
        {
            SceneManager.LoadScene(scene);
        }
    }
}
