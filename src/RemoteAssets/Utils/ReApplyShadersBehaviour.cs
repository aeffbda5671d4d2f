/*
 * Once the object starts, looks up each material's shader again by name on every renderer in this
 * object and its children, then removes this component.
 */
using UnityEngine;

namespace RemoteAssets.Utils
{
    public class ReApplyShadersBehaviour : MonoBehaviour
    {
        void Start()
        {
            Apply();
        }

        void Apply()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                // These are shared materials, so reassigning their shaders changes them for every
                // renderer that uses them.
                Material[] materials = renderer.sharedMaterials;
                string[] shaderNames = new string[materials.Length];

                for (int i = 0; i < materials.Length; ++i)
                {
                    if (materials[i] != null)
                    {
                        // Names are collected before any shader changes. Null material slots stay
                        // null here and are skipped in the second loop.
                        shaderNames[i] = materials[i].shader.name;
                    }
                }

                for (int i = 0; i < materials.Length; ++i)
                {
                    if (materials[i] != null)
                    {
                        // Shader.Find returns null when no shader of that name is available.
                        materials[i].shader = Shader.Find(shaderNames[i]);
                    }
                }
            }

            // Destroy behaviour
            Destroy(this);
        }
    }
}
