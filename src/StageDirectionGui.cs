using System.Collections;
using UnityEngine;

/// <summary>
/// The direction hint of the stage GUI: a compass whose needle shows which way the current stage
/// faces (South, West, North, East). It turns the needle each time it is shown and fades out on
/// request, deactivating itself at the end.
/// </summary>
public class StageDirectionGui : MonoBehaviour
{
	public Transform CompassNeedle;
	public float FadeOutTime = 0.5f;

	private UIRect rect;

	private void Awake()
	{
		rect = GetComponent<UIRect>();
	}

	private void OnEnable()
	{
		StopAllCoroutines();
		SetAlpha(1f);
		SetDirection();
	}

	public void SetDirection()
	{
		if (CompassNeedle == null || StageController.Instance == null || StageController.Instance.GetActualStage() == null)
		{
			return;
		}
		// South points down the screen; each step round the compass turns the needle 90 degrees.
		int direction = (int)StageController.Instance.GetActualStageDirection();
		CompassNeedle.localEulerAngles = new Vector3(0f, 0f, 180f - 90f * direction);
	}

	public void StartFadeOutStageDirectionGui()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(FadeOut());
	}

	private IEnumerator FadeOut()
	{
		float startAlpha = rect != null ? rect.alpha : 1f;
		float t = 0f;
		while (t < FadeOutTime)
		{
			t += Time.deltaTime;
			SetAlpha(Mathf.Lerp(startAlpha, 0f, t / FadeOutTime));
			yield return null;
		}
		gameObject.SetActive(false);
		SetAlpha(1f);
	}

	private void SetAlpha(float alpha)
	{
		if (rect != null)
		{
			rect.alpha = alpha;
		}
	}
}
