using UnityEngine;

/// <summary>
/// Shows another frog in the player's scene: its look, room, needs, weather and stage replace the
/// own ones until ReturnToOwnFrog. The own values are kept by the controllers that are swapped
/// (NeedController and IllnessController snapshot them, ItemController and the environment slots
/// re-apply the saved choices), so nothing of a visit is written to the save game.
/// </summary>
public class VisitController : MonoBehaviour
{
	public static VisitController Instance;

	public bool IsVisiting { get; private set; }

	public VisitFrogData VisitedFrog { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Visits a frog made up by FrogGenerator; defaultWeather gives it the default weather instead
	/// of one derived from the current weather.
	/// </summary>
	public void VisitRandomFrog(bool defaultWeather = false)
	{
		VisitFrog(new FrogGenerator().GenerateFrog(defaultWeather));
	}

	/// <summary>
	/// The visited frog is healthy and has the own frog's energy; visiting a second frog keeps the
	/// snapshot of the own frog taken on the first visit.
	/// </summary>
	public void VisitFrog(VisitFrogData frogData)
	{
		VisitedFrog = frogData;
		IsVisiting = true;

		ItemController.Instance.VisitFrog(frogData);
		EnvironmentCustomizationController.Instance.VisitFrog(frogData);

		if (frogData.FrogNeeds != null)
		{
			frogData.FrogNeeds.Energy = NeedController.Instance.Energy;
			NeedController.Instance.SetNeedsForVisit(frogData.FrogNeeds, frogData.Level);
		}

		IllnessController.Instance.VisitFrog(Illness.None);
		TimebreakerController.Instance.VisitFrog();

		if (frogData.FrogWeather != null)
		{
			WeatherSystem.Instance.InitVisitWeather(frogData.FrogWeather);
		}
	}

	public void ReturnToOwnFrog()
	{
		if (!IsVisiting)
		{
			return;
		}

		IsVisiting = false;
		VisitedFrog = null;

		ItemController.Instance.ReCustomize();
		EnvironmentCustomizationController.Instance.ReCustomizeAllSlots();
		NeedController.Instance.ReturnToOwnFrog();
		IllnessController.Instance.ReturnToOwnFrog();
		TimebreakerController.Instance.ReturnToOwnFrog();
		WeatherSystem.Instance.StopVisitWeather();
	}
}
