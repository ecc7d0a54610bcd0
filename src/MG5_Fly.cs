/*
 * Controls one fly in the mini game handled by MG5_Manager. SetFlyParameters must run first: it
 * fetches the manager, sets the height and start side, and turns Flying on. When the frog's "Body"
 * collider touches a fly, OnTriggerEnter counts it on the manager as a hit, or as a miss for
 * "FlyBad" wasps. Big flies move on their own and disappear after five seconds, or when play
 * pauses. Removal shrinks the object and then destroys it half a second later.
 */
using System.Collections;
using UnityEngine;

public class MG5_Fly : MonoBehaviour
{
	public string AudioHit;

	public string AudioMiss;

	public string AudioFly;

	public string AudioBee;

	public GameObject FxHitMiss;

	public GameObject FxSpecialHit;

	private MG5_Manager manager;

	private WaspAnimationController waspAnimationController;

	private UISprite flyObject;

	private Vector3 startPosition;

	private Vector3 actualPosition;

	private int flyDirection;

	private bool flying;

	private bool hit;

	private bool isBigFly;

	private int bigFlyTime;

	public bool Flying
	{
		get
		{
			return flying;
		}
		set
		{
			flying = value;
		}
	}

	private void OnEnable()
	{
		Animator animator = base.gameObject.GetComponent<Animator>();
		int stateNameHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
		// Starts the current state at a random normalized time, so flies enabled together don't
		// flap in step.
		animator.Play(stateNameHash, 0, Random.Range(0f, 1f));
	}

	private void Update()
	{
		if (!Flying)
		{
			return;
		}
		if (manager.playState == MG5_Manager.PlayState.Pause)
		{
			if (isBigFly)
			{
				ScaleObjectDown();
			}
		}
	}

	private void FixedUpdate()
	{
		// Only big flies move here. They need Flying, Play state or tutorial mode, and a rotation
		// accelerator above 1.
		if (!Flying || ((manager.playState != MG5_Manager.PlayState.Play) & !manager.IsInTutorialMode) || !isBigFly || !(manager.RotationAccelerator > 1f))
		{
			return;
		}
		actualPosition = base.transform.position;
		actualPosition.x += Time.deltaTime * (float)flyDirection * 1.5f;
		base.transform.position = actualPosition;
	}

	private void PlayFlySound()
	{
		if (Flying)
		{
			if (base.name.Contains("FlyBad"))
			{
				SoundController.Instance.PlayOneShot(AudioBee);
			}
			else
			{
				SoundController.Instance.PlayOneShot(AudioFly);
			}
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (isBigFly && col.tag.Equals("Body"))
		{
			Flying = false;
			Object.Instantiate(FxSpecialHit, base.transform.position, FxSpecialHit.transform.rotation);
			SoundController.Instance.PlayOneShot(AudioHit);
			manager.IncreaseHitCounter(base.gameObject, base.transform.position);
			Invoke("ScaleObjectDown", 0.1f);
		}
		else
		{
			// Normal flies react only while still flying. This stops a caught fly from scoring
			// twice.
			if (!(Flying && col.tag.Equals("Body")))
			{
				return;
			}
			// A mid-jump contact switches the frog into its eating animation and the manager into
			// the Eating state.
			if (manager.jumpState == MG5_Manager.JumpState.Jumping)
			{
				AnimationController.Instance.JumpEat();
				FrogIk.Instance.SetIkModeTo(Enums.IkModes.Struggle, false);
				manager.jumpState = MG5_Manager.JumpState.Eating;
			}
			if (base.name.Contains("FlyBad"))
			{
				// A wasp stays Flying after it is touched, so the hit flag keeps later contacts
				// from counting more misses.
				if (!hit)
				{
					hit = true;
					Object.Instantiate(FxHitMiss, base.transform.position, FxHitMiss.transform.rotation);
					waspAnimationController.StartWaspAttack();
					manager.IncreaseMissCounter(base.gameObject);
				}
				return;
			}
			if ((bool)FxSpecialHit)
			{
				Object.Instantiate(FxSpecialHit, base.transform.position, FxSpecialHit.transform.rotation);
			}
			Flying = false;
			SoundController.Instance.PlayOneShot(AudioHit);
			manager.IncreaseHitCounter(base.gameObject, base.transform.position);
			Invoke("ScaleObjectDown", 0.1f);
		}
	}

	public void SetFlyParameters(int direction, int heightCategory, float startOffset)
	{
		flyDirection = direction;
		manager = MiniGameController.Instance.GetComponentInChildren<MG5_Manager>();
		if (base.name.Contains("Bad") && manager.SpecialFlyModeIsActive)
		{
			// Destroy takes effect at the end of the frame, so the setup below still runs for this
			// object.
			Object.Destroy(base.gameObject);
		}
		// Any height category other than 0–5 leaves y at 0. In category 1, an evolution state
		// other than the three listed also leaves it at 0.
		float y = 0f;
		switch (heightCategory)
		{
		case 0:
			y = Random.Range(0.05f, 0.12f);
			break;
		case 1:
			switch (LevelController.Instance.GetEvolutionState())
			{
			case Evolution.Baby:
				y = 0.4f;
				break;
			case Evolution.Knirbs:
				y = 0.4f;
				break;
			case Evolution.Adult:
				y = 0.7f;
				break;
			}
			break;
		case 2:
			y = Random.Range(1.5f, 2f);
			break;
		case 3:
			y = Random.Range(2.5f, 3f);
			break;
		case 4:
			y = Random.Range(3.5f, 4f);
			break;
		case 5:
			y = Random.Range(4.2f, 4.7f);
			break;
		}
		if (base.name.Contains("Big"))
		{
			// Big flies ignore startOffset: with direction 1 they start at x = -3.5, with
			// direction -1 at x = 3.5.
			base.transform.position = new Vector3(-3.5f * (float)flyDirection, y, base.transform.position.z);
			base.transform.localEulerAngles = new Vector3(0f, 110 * flyDirection, 0f);
			StartCoroutine(StartBigFlyCounter());
			isBigFly = true;
			Flying = true;
			return;
		}
		if (!base.name.Contains("Good"))
		{
			waspAnimationController = GetComponent<WaspAnimationController>();
			waspAnimationController.SetWaspObject(base.gameObject);
		}
		// With direction -1 and an offset of 0.5 this gives x = (-3 - 0.5) * -1 = 3.5, so larger
		// offsets start the fly further off to the side.
		startPosition = new Vector3((-3f + (0f - startOffset)) * (float)flyDirection, y, base.transform.position.z);
		base.transform.position = startPosition;
		base.transform.localEulerAngles = new Vector3(0f, 110 * flyDirection, 0f);
		Flying = true;
		Invoke("StartAnimator", Random.Range(0f, 0.3f));
	}

	private void StartAnimator()
	{
		GetComponent<Animator>().enabled = true;
	}

	private IEnumerator StartBigFlyCounter(int delay = 5)
	{
		// After the delay (5 s by default), the big fly is removed if it still exists.
		yield return new WaitForSeconds(delay);
		if (isBigFly)
		{
			Flying = false;
			ScaleObjectDown();
		}
	}

	private void ScaleObjectDown()
	{
		base.transform.localScale = new Vector3(1E-06f, 1E-06f, 1E-06f);
		Invoke("DeleteObject", 0.5f);
	}

	private void DeleteObject()
	{
		if (isBigFly)
		{
			// Big flies are destroyed through their parent, so the whole parent hierarchy goes
			// with them.
			Object.Destroy(base.transform.parent.gameObject);
		}
		else
		{
			Object.Destroy(base.gameObject);
		}
	}
}
