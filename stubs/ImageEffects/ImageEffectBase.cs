// Stand-in for the engine's standard-assets ImageEffectBase (a camera effect with a shader and a material), written for this project's scripts; rendering is inert.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;

    Material m_material;

    protected Material material
    {
        get
        {
            if (m_material == null)
            {
                m_material = new Material(shader);
                m_material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_material != null) DestroyImmediate(m_material);
        m_material = null;
    }
}
