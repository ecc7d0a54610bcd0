/*
 * Drives a shader-based rope wave. Awake keeps the last "Custom/Worm" material found, and
 * FixedUpdate feeds it an advancing phase at a speed that drifts randomly.
 */
using UnityEngine;

public class RopeAnimator : MonoBehaviour
{
	private Material material;

	public float Amount;

	private float passedTime;

	public float Periode = 100f;

	private float speedModulatorCurrent = 1f;

	private float speedModulatorTarget = 1f;

	private float changeSpeedInSeconds = 1f;

	private void Awake()
	{
		Shader shader = Shader.Find("Custom/Worm");
		for (int i = 0; i < base.renderer.materials.Length; i++)
		{
			if (base.renderer.materials[i].shader == shader)
			{
				material = base.renderer.materials[i];
			}
		}
	}

	private void FixedUpdate()
	{
		changeSpeedInSeconds -= Time.fixedDeltaTime;
		if (changeSpeedInSeconds < 0f)
		{
			changeSpeedInSeconds = Random.Range(0.5f, 1.5f);
			speedModulatorTarget = Random.Range(1f, 2f);
		}
		speedModulatorCurrent = Mathf.Lerp(speedModulatorCurrent, speedModulatorTarget, Time.fixedDeltaTime);
		// The phase grows per physics step, not per second. With Amount 1 and a modulator of 1.5,
		// it adds 0.15 each step.
		passedTime += Amount / 10f * speedModulatorCurrent;
		if (material != null)
		{
			material.SetFloat("_DeltaTime", passedTime);
			material.SetFloat("_Periode", Periode);
		}
	}
}
