// Stand-in for the Unity engine, written from what the game's scripts call:
// the camera, sprites, text and audio assets, sound and animation. Nothing is drawn or heard:
// a sound played is written out.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1280, ScreenHeight = 720;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (var g in Engine.Live())
                    if (g.tag == "MainCamera" && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
                return null;
            }
        }

        // An orthographic camera: screen pixels (from the bottom left) to world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unit = 2 * orthographicSize / ScreenHeight;
            var p = transform.position;
            return new Vector3(p.x + (position.x - ScreenWidth / 2) * unit, p.y + (position.y - ScreenHeight / 2) * unit, p.z + position.z);
        }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID, sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Engine.Write("Sound: " + clip.name); }
    }

    // Plays its clip, of the given length in seconds, from when the object is made.
    public class Animation : Behaviour
    {
        public float length = 1;
        float start;

        public bool isPlaying { get { return Engine.time - start < length; } }

        internal override void Made() { start = Engine.time; }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
