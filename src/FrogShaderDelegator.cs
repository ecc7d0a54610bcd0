/*
 * Drives the frog's body and eye materials from game events. Awake caches the two material
 * instances and two shaders, OnEnable subscribes the handlers, and OnDisable removes them. Hygiene
 * and dirt-reason events set the dirt texture and the _DirtAlpha float, either at once or through
 * per-frame coroutines. Illness events fade the skin saturation and reapply dirt at double
 * strength while ill. Item events switch between the mat-cap and rim shaders and set skin, belly,
 * eye and suit values, and sky events set the rim and eye lighting.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class FrogShaderDelegator : MonoBehaviour {
	
	Material frogMaterial;
	Material eyeMaterial;
	
	bool isIll;
	
	// Custom Shaders
	Shader frogMatCapShader;
	Shader frogNormalShader;

	void Awake() {
		// Unity's renderer.materials returns this renderer's own material instances, so changes
		// affect only this frog; index 0 is used as the body and 1 as the eyes, so the mesh needs
		// at least two materials.
		frogMaterial = renderer.materials[0];
		eyeMaterial = renderer.materials[1];
		frogMatCapShader = Shader.Find("MyWeatherfrog/FrogMatCapShader");
		// The illness handlers compare the body shader against frogNormalShader to decide whether
		// to act, so this lookup must succeed for illness tinting to work.
		frogNormalShader = Shader.Find("MyWeatherfrog/FrogRimShader");
	}
	
	void OnEnable () {
		NeedController.OnHygieneChanged += OnDirtChanged;
		NeedController.OnDirtReasonChanged += OnDirtReasonChanged;
		ItemController.OnSuitChanged += OnSuitChanged;
		ItemController.OnBodyColorsChanged += OnBodyColorsChanged;
		ItemController.OnEyeColorChanged += OnEyeColorChanged;

		//------------- ILLNESS
		IllnessController.OnIllnessCured += ChangeBodyColorForIllnessCured;
		IllnessController.OnIllnessOccured += ChangeBodyColorForIllnessOccured;
		
		//Sky change
		SkyChange2.OnRimColorChanged += OnRimColorChanged;
		SkyChange2.OnRimPowerChanged += OnRimPowerChanged;
		SkyChange2.OnLightSettingsChanged += OnLightSettingsChanged;
	}
	
	void OnDisable () {
		NeedController.OnHygieneChanged -= OnDirtChanged;
		NeedController.OnDirtReasonChanged -= OnDirtReasonChanged;
		ItemController.OnSuitChanged -= OnSuitChanged;
		ItemController.OnBodyColorsChanged -= OnBodyColorsChanged;
		ItemController.OnEyeColorChanged -= OnEyeColorChanged;
		
		IllnessController.OnIllnessCured -= ChangeBodyColorForIllnessCured;
		IllnessController.OnIllnessOccured -= ChangeBodyColorForIllnessOccured;
		
		IllnessController.OnIllnessCured -= ChangeBodyColorForIllnessCured;
		IllnessController.OnIllnessOccured -= ChangeBodyColorForIllnessOccured;
		
		//Sky Change
		SkyChange2.OnRimColorChanged -= OnRimColorChanged;
		SkyChange2.OnRimPowerChanged -= OnRimPowerChanged;
		SkyChange2.OnLightSettingsChanged -= OnLightSettingsChanged;
	}
	
	void OnLightSettingsChanged(Color32 color){
		// The eye diffuse follows the sky's light color, while the body only takes the rim values
		// set further down.
		eyeMaterial.SetColor("_Diffuse_Color",color);
	}
	
	
	
	void OnDirtChanged(int dirt, bool instantUpdate = false)
	{
		// Cap at 75 (where it's completely black)
		if(dirt > 75){
			dirt = 75;
		}
		
		// If an illness is present, increase dirt by two to trigger earlier
		if(isIll){
			// Example: hygiene 30 while ill becomes 60, giving an alpha of 1 - 60/75 = 0.2 instead
			// of 0.6; any value of 38 or more reaches the 75 cap.
			dirt = Mathf.Clamp(dirt * 2,0,75);
		}
		
		// Instant Update
		if(instantUpdate){
			frogMaterial.SetFloat("_DirtAlpha",1f - dirt / 75f);
		}else{
			// Stopping by name works only because the coroutine is also started by name; this
			// keeps a single transition stepping _DirtAlpha at a time.
			StopCoroutine("DirtTransition");
			StartCoroutine("DirtTransition", dirt);
		}
		
}

	IEnumerator DirtTransition(float toDirt){
		
		// Mirror Value and clamp to 1f-0f
		toDirt = 1f - toDirt / 75f;

		// Decreasing value needed
		if(frogMaterial.GetFloat("_DirtAlpha") >= toDirt){

			// Steps 0.01 per frame until the value passes the target, so moving from 1.0 down to
			// 0.6 takes about 41 frames.
			while(frogMaterial.GetFloat("_DirtAlpha") >= toDirt){
				
				frogMaterial.SetFloat("_DirtAlpha",frogMaterial.GetFloat("_DirtAlpha") - 0.01f);
				yield return new WaitForEndOfFrame();
			}
		}else if(frogMaterial.GetFloat("_DirtAlpha") <= toDirt){
			
			while(frogMaterial.GetFloat("_DirtAlpha") <= toDirt){
				
				frogMaterial.SetFloat("_DirtAlpha",frogMaterial.GetFloat("_DirtAlpha") + 0.01f);
				yield return new WaitForEndOfFrame();
			}	
		}

	}

	void OnDirtReasonChanged(NeedController.DirtReason dirtReason)
	{
		Texture newTexture = new Texture();

		// Change the dirt texture when the new dirt reason is known
		switch(dirtReason){
		case NeedController.DirtReason.Dirt:
			// Dirt - Normal textures
			newTexture = Resources.Load("Textures/Frog_dirt_diff") as Texture;
			break;
			
		case NeedController.DirtReason.Wasp:
			// Wasp - Use wasp dirt texture, set color to dirt immediately, decrease over time
			newTexture = Resources.Load("Textures/Frog_wasp_sting_diff") as Texture;
			frogMaterial.SetFloat("_DirtAlpha",1F);
			// The sting starts fully visible and fades by 0.0005 per frame, about 2000 frames from
			// 1 to below 0.
			StartCoroutine("decreaseWaspSting");
			
			break;
			
		case NeedController.DirtReason.Bird:
			// Bird - Use birdShit dirt texture
			newTexture = Resources.Load("Textures/Frog_bird_do_diff") as Texture;
			
			break;
		}
		
		frogMaterial.SetTexture("_Dirt",newTexture);
	}
	
	IEnumerator decreaseWaspSting(){
		while(frogMaterial.GetFloat("_DirtAlpha") >= 0f){
			frogMaterial.SetFloat("_DirtAlpha",frogMaterial.GetFloat("_DirtAlpha") - 0.0005f);
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	void ChangeBodyColorForIllnessOccured(Illness newillnes, bool wasillbefore)
	{
		// Only the rim shader is tinted for illness; under the mat-cap shader the handler returns
		// before the dirt update as well.
		if(frogMaterial.shader != frogNormalShader){
			return;
		}
		
		// Not ill
		if(!isIll){	
			// The flag keeps repeated illness events from halving the saturation twice; the cure
			// handler doubles it back and clears the flag.
			isIll = true;
			Color startColor = frogMaterial.GetColor("_SkinColor");
			HSBColor hcolor = HSBColor.FromColor(startColor);
			hcolor.S /= 2f;		
			StartCoroutine(FadeBodyColorToCured(startColor,hcolor.ToColor()));
		}

		// Update dirt
		OnDirtChanged(NeedController.Instance.GetHygienePercentage());
	}
	
	void ChangeBodyColorForIllnessCured()
	{
		if(frogMaterial.shader != frogNormalShader){
			return;
		}
		
		// Ill
		if(isIll){	isIll = false;
			
			Color startColor = frogMaterial.GetColor("_SkinColor");
			HSBColor hcolor = HSBColor.FromColor(startColor);
			hcolor.S *= 2f;
			
			StartCoroutine(FadeBodyColorToCured(startColor,hcolor.ToColor()));
		}
		
		
		
		// Update dirt
		OnDirtChanged(NeedController.Instance.GetHygienePercentage());
	}
	
	IEnumerator FadeBodyColorToCured(Color startColor, Color targetColor)
	{
		if(frogMaterial.shader != frogNormalShader){
			yield break;
		}

		float t = 0f;
		
		// t rises 0.05 every 0.1 seconds, so the fade runs 20 steps over about two seconds.
		while(t < 1f)
		{
			Color c = Color.Lerp(startColor, targetColor, t);
			frogMaterial.SetColor("_SkinColor", c);
		
			yield return new WaitForSeconds(0.1f);
			
			t += 0.05f;
		}
	}

	void OnBodyColorsChanged(ColorItem colorItem)
	{
		// Material Capture Shader
		if(colorItem.IsMatCap){

			// Set Shader MC
			frogMaterial.shader = frogMatCapShader;

			frogMaterial.SetColor("_SkinColor",colorItem.Color);
			frogMaterial.SetColor("_BellyColor",colorItem.BellyColor);
			// The texture is loaded from Resources/Textures/MatCap/ using the item's texture name.
			frogMaterial.SetTexture("_MatCap",Resources.Load("Textures/MatCap/" + colorItem.MatCapTextureName) as Texture);

		}else{	// Normal Shader
			
			// Set Shader Normal
			frogMaterial.shader = frogNormalShader;
			
			// Check if ill, to darken color and restore
			if(IllnessController.Instance.IsIll){
				// Desaturate by 50% -> reset later after illness is cured
				HSBColor hcolor = HSBColor.FromColor(colorItem.Color);
				// Halving here matches the saturation that the cure handler later doubles back.
				hcolor.S /= 2f;
				frogMaterial.SetColor("_SkinColor",hcolor.ToColor());
				
			}else{
				frogMaterial.SetColor("_SkinColor",colorItem.Color);
			}
			
			frogMaterial.SetColor("_BellyColor",colorItem.BellyColor);
		}
	}
	
	void OnEyeColorChanged(ColorItem colorItem)
	{
		eyeMaterial.SetColor("_EyeColor",colorItem.Color);
	}
	
	void OnSuitChanged(Texture suitTexture)
	{
		frogMaterial.SetTexture("_BodyStyle",suitTexture);
	}
	
	void OnRimPowerChanged(float rimPower){
		frogMaterial.SetFloat("_RimPower",rimPower);
	}
	void OnRimColorChanged(Color32 rimColor){
		frogMaterial.SetColor("_RimColor",rimColor);
	}

		
}
