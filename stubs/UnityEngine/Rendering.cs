// Stand-in for the engine's rendering, sound and animation components, as plain state: nothing is
// drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        public Material() { name = "Material"; }
        public Material(Material source) { name = source.name; color = source.color; mainTextureScale = source.mainTextureScale; }
    }

    public class Mesh : Object
    {
        private readonly List<int[]> subMeshes = new List<int[]> { new int[0] };
        public int subMeshCount { get => subMeshes.Count; set { while (subMeshes.Count < value) { subMeshes.Add(new int[0]); } while (subMeshes.Count > value) { subMeshes.RemoveAt(subMeshes.Count - 1); } } }
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in subMeshes) { all.AddRange(s); } return all.ToArray(); }
            set { subMeshes.Clear(); subMeshes.Add(value); }
        }
        public int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();
        /// <summary>
        /// A submesh index past the end grows the mesh to fit, while Unity reports the index as out
        /// of bounds and sets nothing.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); subMeshes[submesh] = triangles; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        private Material[] materialsValue = new Material[0];
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material[] sharedMaterials { get => materialsValue; set => materialsValue = value ?? new Material[0]; }
        /// <summary>
        /// This returns the shared array itself. Unity's materials getter hands back copies made
        /// for this renderer, so edits here reach every renderer that holds the same materials.
        /// </summary>
        public Material[] materials { get => materialsValue; set => sharedMaterials = value; }
        public Material sharedMaterial { get => materialsValue.Length > 0 ? materialsValue[0] : null; set => materialsValue = new[] { value }; }
        /// <summary>
        /// This is the same as sharedMaterial. Unity's material getter first copies the material
        /// for this renderer, so changes there stay with one renderer, which they do not here.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float duration = 1;
        public void Play() { isPlaying = true; }
        /// <summary>
        /// withChildren is ignored, whereas in Unity true also plays the child particle systems.
        /// </summary>
        public void Play(bool withChildren) { Play(); }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        /// <summary>The last trigger set or state played, for the host to read.</summary>
        public string lastTrigger;

        public void SetTrigger(string name) { parameters[name] = true; lastTrigger = name; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        private bool paused;
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool mute;
        /// <summary>The last clip played, one-shot or not, for the host to read.</summary>
        public AudioClip lastPlayed;

        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; paused = false; lastPlayed = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { lastPlayed = clip; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { paused = true; isPlaying = false; } }
        public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                {
                    if (!cam.enabled) { continue; }
                    if (cam.tag == "MainCamera") { return cam; }
                    // Unity returns null when no enabled camera is tagged MainCamera, but here the
                    // first enabled camera found is used instead.
                    if (first == null) { first = cam; }
                }
                return first;
            }
        }

        /// <summary>An orthographic ray through the screen point, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = orthographicSize * 2, w = h * aspect;
            Vector3 origin = transform.position
                + transform.right * ((position.x / Screen.width - 0.5f) * w)
                + transform.up * ((position.y / Screen.height - 0.5f) * h);
            return new Ray(origin, transform.forward);
        }
    }
}
