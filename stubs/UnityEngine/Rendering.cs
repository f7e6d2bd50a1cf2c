// Stand-in for the Unity engine: renderers, materials, cameras, canvases and lights. Nothing is
// drawn; each holds the values it is given. A camera maps screen, viewport and world points
// through its position, rotation and lens, as Unity's does.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            color = source.color;
            shader = source.shader;
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            foreach (KeyValuePair<string, float> entry in source.floats)
            {
                floats[entry.Key] = entry.Value;
            }
        }

        internal Material()
        {
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        private Material current = new Material();
        private int ownedBy;

        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return current; }
            set
            {
                current = value;
                ownedBy = 0;
            }
        }

        /// <summary>
        /// The renderer's own material: the first read copies the shared material, so a change
        /// made through it reaches no other renderer (a copied object's renderer too), as in
        /// Unity. A material set here is taken as the renderer's own.
        /// </summary>
        public Material material
        {
            get
            {
                if (current != null && ownedBy != GetInstanceID())
                {
                    current = new Material(current) { name = current.name + " (Instance)" };
                    ownedBy = GetInstanceID();
                }
                return current;
            }
            set
            {
                current = value;
                ownedBy = GetInstanceID();
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public Color backgroundColor = Color.black;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera whose object is tagged "MainCamera", as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>The width it renders to: its target texture's, else the screen's.</summary>
        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        /// <summary>Half the view's height at the given distance in front of the camera.</summary>
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        private float Aspect()
        {
            return (float)pixelWidth / pixelHeight;
        }

        /// <summary>A viewport point (0..1 across the view, z the distance in front) in the world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * Aspect(), (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            return new Vector3(local.x / (halfHeight * Aspect()) * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}
