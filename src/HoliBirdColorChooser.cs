/*
 * Colours a bird's shader from saved player choices. On init or enable it finds the renderer
 * material using the Custom/HoliBird shader, reads six colours from PlayerPrefs, and writes them
 * to the material's six colour slots.
 */
using UnityEngine;

public class HoliBirdColorChooser : MonoBehaviour
{

	Material material;
	/// <summary>
	/// Entries that are not loaded keep the default Color and are applied as opaque black.
	/// </summary>
	Color[] colors = new Color[6];
	
	void Awake()
	{
		LaunchController.InitAwake += InitAwake;
	}
	
	void InitAwake()
	{
		OnEnable();
	}

    void OnEnable()
    {
        // get material
        Shader grasShader = Shader.Find("Custom/HoliBird");
        for (int i = 0; i < renderer.materials.Length; i++) {
            if (renderer.materials[i].shader.name == grasShader.name) {
                material = renderer.materials[i];
            }
        }
		LoadColors();
		ApplyColors();
    }

	/// <summary>
	/// Editor context-menu action; the random colours go only to the material, not to colors or
	/// PlayerPrefs.
	/// </summary>
	[ContextMenu("SetRandomColors")]
	void SetRandomColors ()
	{		 
		material.SetVector("_Color1", new Vector4(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f));
		material.SetVector("_Color2", new Vector4(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f));
		material.SetVector("_Color3", new Vector4(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f));
		material.SetVector("_Color4", new Vector4(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f));
		material.SetVector("_Color5", new Vector4(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f));
		material.SetVector("_Color6", new Vector4(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f),1f));
	}
	
	/// <summary>
	/// Sets the colors to the material
	/// </summary>
	void ApplyColors()
	{
		for (int i = 0; i <= 5; i++)
		{
			// Array index i maps to slot i+1, so colors[0] fills _Color1; alpha is forced to 1.
			material.SetVector("_Color"+ (i+1), new Vector4(colors[i].r, colors[i].g, colors[i].b, 1f));
		}
	}

	void LoadColors ()
	{
		string colorsJson = PlayerPrefs.GetString("HoliBirdColors", string.Empty);
		if(!string.IsNullOrEmpty(colorsJson))
		{
            JSONObject colorsJsonObject = new JSONObject(colorsJson, -2, false, false);
			for(int i = 0; i <= 5; i++)
			{
				JSONObject colorField = colorsJsonObject.GetField("color" + i);
				// Fields that are missing, not arrays, or without exactly three entries are
				// skipped, leaving that colour unchanged.
				if(colorField != null && colorField.IsArray && colorField.Count == 3)
				{
					colors[i] = new Color(colorField[0].f, colorField[1].f, colorField[2].f);			
				}
			}
		}

	}
}
