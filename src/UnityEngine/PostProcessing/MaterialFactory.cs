/*
 * Caches one Material per shader name, creating it on the first request and reusing it afterwards,
 * and destroys every cached material on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader throws without caching anything, so a later call looks the
                // shader up again.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps only the part after the last slash, so "Hidden/Post FX/Bloom"
                // becomes "PostFX - Bloom". DontSave keeps the material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var mat in m_Materials.Values)
                GraphicsUtils.Destroy(mat);

            // Clearing after destroying lets the factory be reused, with new materials built on
            // demand.
            m_Materials.Clear();
        }
    }
}
