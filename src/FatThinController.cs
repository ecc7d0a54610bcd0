using UnityEngine;

/// <summary>
/// The frog's weight, from 0 (thin) to MaxWeight (fat), shown as the weight of the fat-arms
/// animator layer (MiniGameController maps currentWeight / 500 onto it after a mini game).
/// Overfeeding (NeedController.OnTooMuchFood) puts weight on, every mini game played takes some
/// off. Saved in PlayerPrefs "FatThin" as {"Weight": n}.
/// </summary>
public class FatThinController : MonoBehaviour, ISaveController
{
	public static FatThinController Instance;

	public const float MaxWeight = 500f;

	public float WeightPerOverfeeding = 50f;

	public float WeightLossPerMiniGame = 25f;

	public float currentWeight;

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		NeedController.OnTooMuchFood += OnTooMuchFood;
		MiniGameController.OnMinigameStart += OnMinigameStart;
	}

	private void OnDisable()
	{
		NeedController.OnTooMuchFood -= OnTooMuchFood;
		MiniGameController.OnMinigameStart -= OnMinigameStart;
	}

	private void OnTooMuchFood(bool isIncreased)
	{
		if (isIncreased)
		{
			SetWeight(currentWeight + WeightPerOverfeeding);
		}
	}

	/// <summary>
	/// Only the value changes here: the mini game may have cleared the layer, and MiniGameController
	/// sets it from currentWeight when the game ends.
	/// </summary>
	private void OnMinigameStart(MiniGame miniGame)
	{
		currentWeight = Mathf.Max(0f, currentWeight - WeightLossPerMiniGame);
	}

	private void SetWeight(float weight)
	{
		currentWeight = Mathf.Clamp(weight, 0f, MaxWeight);
		ApplyWeight();
	}

	private void ApplyWeight()
	{
		if (FrogIk.Instance == null || FrogIk.Instance.Animator == null)
		{
			return;
		}
		if (MiniGameController.Instance != null && MiniGameController.Instance.PlayingMiniGame)
		{
			return;
		}
		FrogIk.Instance.Animator.SetLayerWeight(CharacterAnimatorLayer.FatArmsLayer, currentWeight / MaxWeight);
	}

	#region ISaveController

	public void LoadValues(bool afterPause = false)
	{
		currentWeight = 0f;
		string fatThin = PlayerPrefs.GetString("FatThin", string.Empty);
		if (!string.IsNullOrEmpty(fatThin))
		{
			JSONObject json = new JSONObject(fatThin);
			JSONObject weight = json.GetField("Weight");
			if (weight != null)
			{
				currentWeight = Mathf.Clamp(weight.n, 0f, MaxWeight);
			}
		}
		ApplyWeight();
	}

	public void SaveValues()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("Weight", currentWeight);
		PlayerPrefs.SetString("FatThin", json.ToString());
	}

	public void SerializeValues(ref JSONObject json)
	{
		json.AddField("FatThin", WWW.EscapeURL(PlayerPrefs.GetString("FatThin", string.Empty)));
	}

	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField("FatThin"))
		{
			PlayerPrefs.SetString("FatThin", WWW.UnEscapeURL(json.GetField("FatThin").str));
		}
	}

	#endregion
}
