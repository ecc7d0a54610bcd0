/*
 * Tints the skin and eye materials with the current customization colors on Awake; the renderer
 * needs at least two materials.
 */
#region

	using UnityEngine;

#endregion

	[RequireComponent(typeof(SkinnedMeshRenderer))]
	public class RoadMapFrogShaderDelegator : MonoBehaviour
	{
		private Material frogMaterial;
		private Material eyeMaterial;

		private void Awake()
		{
            frogMaterial = renderer.materials[0];
			eyeMaterial = renderer.materials[1];


            frogMaterial.SetColor("_SkinColor", ItemController.Instance.GetCurrentCustomizationColor());
            eyeMaterial.SetColor("_EyeColor", ItemController.Instance.GetCurrentCustomizationEyeColor());
		}
	}
