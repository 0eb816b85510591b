// Stand-in for UnityEngine built-in components and assets: Animator, Camera, Canvas, renderers, ParticleSystem, TextMesh, Sprite, Texture, Material, TextAsset, SpriteAtlas (Unity is not on this machine).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A placeholder atlas: every sprite asked for exists, named as asked.</summary>
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!sprites.TryGetValue(name, out Sprite s))
            {
                s = new Sprite { name = name };
                sprites[name] = s;
            }
            return s;
        }
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString() => text;
    }

    /// <summary>
    /// Plays no animation. A trigger "XTrigger" starts the clip "X"; when it ends (clipLength / speed seconds later)
    /// the clip's event "XEnd" is sent to this object's MonoBehaviours that define it (e.g. ShowTrigger fires ShowEnd).
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public float clipLength = 1f;

        int generation;

        public void SetTrigger(string name)
        {
            int mine = ++generation;
            if (!name.EndsWith("Trigger") || speed <= 0)
            {
                return;
            }
            string clipEvent = name.Substring(0, name.Length - "Trigger".Length) + "End";
            Engine.Schedule(clipLength / speed, () =>
            {
                if (!destroyed && mine == generation && isActiveAndEnabled)
                {
                    gameObject.SendMessageInternal(clipEvent);
                }
            });
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled live camera tagged MainCamera, else the first enabled live camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = Engine.LiveComponents(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
                return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }
    }

    /// <summary>A screen-space camera canvas: its camera looks at the world origin, one pixel to one unit; sized to the screen when added.</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        internal override void OnAdded()
        {
            ((RectTransform)transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Pause()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
