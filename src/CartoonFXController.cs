/*
 * Spawns cartoon particle effects for character animations and tracks each one by its unique
 * animation id, so it can be cancelled or cleaned up later. CreateCartoonFx registers an entry for
 * each matching FXObject and starts a coroutine. After the delay, that coroutine either drops an
 * entry flagged for cancellation or spawns the evolution-specific prefab, places it, stores it in
 * the entry and parents it to a body bone. RemoveCartoonFxOfAnimationId stops live effects or
 * flags pending ones. When a spawned effect is destroyed, CartoonFxCommunicator reports back and
 * its entry is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class CartoonFXController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, and read by FXObject and CartoonFxCommunicator for the debug flag.
	/// </summary>
	public static CartoonFXController Instance;

	public FXObject[] cartoonFXs;
	public FxPotionEffect[] PotionEffects;
	public bool AdjustFxRotationToChar = true;
	public Vector3 TutorialOffset;
	public bool ConsoleDebugOutput;

	/// <summary>
	/// Registration record for one requested effect; IsDelayed and HasBeenCreated decide whether a
	/// cancel only flags the entry or removes it.
	/// </summary>
	private class CartoonFxData
	{
		public uint UniqueAnimationId;
		public Enums.AnimationType AnimationType;
		public bool IsDelayed;
		public bool HasBeenCreated;
		public bool CancelFx;
		public GameObject TheCartoonFx;
	}

	private readonly List<CartoonFxData> registeredCartoonFx = new List<CartoonFxData>();

	/// <summary>
	/// Chosen in DelayedInstantiateFx from BindToBodyPart; a null value leaves the effect at the
	/// scene root.
	/// </summary>
	private Transform theParent;

	private void Awake()
	{
		LaunchController.InitAwake += InitAwake;
		Instance = this;
	}

	private void OnEnable()
	{
		// Subscribed only while enabled, so destroyed effects are deregistered only while this
		// component is active.
		CartoonFxCommunicator.OnFxDestroyed += OnFxDestroyed;
	}

	private void OnDisable()
	{
		CartoonFxCommunicator.OnFxDestroyed -= OnFxDestroyed;
	}

	private void InitAwake()
	{
	}
	
	public FXObject GetCartoonFXOfAnimation(Enums.AnimationType animationType)
	{
		// Returns the first entry configured for the animation, or null when there is none.
		return cartoonFXs.FirstOrDefault(cartoonFx => cartoonFx.behaviorAnimation == animationType);
	}

	/// <summary>
	/// Each FXObject whose behaviorAnimation matches gets its own entry and coroutine under the
	/// same id, and nothing is registered when none match. A delay of 0 or less marks the entry as
	/// not delayed.
	/// </summary>
	public void CreateCartoonFx(uint uniqueAnimationId, Enums.AnimationType behaviorAnimation, float delay = 0)
	{
		foreach (var cartoonFx in cartoonFXs)
		{
			if (cartoonFx.behaviorAnimation == behaviorAnimation)
			{
				var isDelayed = delay > 0;
				registeredCartoonFx.Add(new CartoonFxData{UniqueAnimationId = uniqueAnimationId, AnimationType = behaviorAnimation, IsDelayed = isDelayed});
				StartCoroutine(DelayedInstantiateFx(uniqueAnimationId, behaviorAnimation, cartoonFx, delay));
			}
		}
	}

	private IEnumerator DelayedInstantiateFx(uint uniqueAnimationId, Enums.AnimationType animationType, FXObject cartoonFxEffect, float delay)
	{
		yield return new WaitForSeconds(delay);

		// Checks the first entry with this id; if RemoveCartoonFxOfAnimationId flagged it during
		// the wait, creation is skipped and the else branch removes the entry.
		if (!NeedToCancelCartoonFxCreation(uniqueAnimationId))
		{
			switch (cartoonFxEffect.BindToBodyPart)
			{
				case Enums.BodyType.Head:
					theParent = FrogIk.Instance.IkBodyparts.Head.EndBone;
					break;
				case Enums.BodyType.Body:
					theParent = FrogIk.Instance.IkBodyparts.Body.EndBone;
					break;
				default:
					theParent = null;
					break;
			}

			// A null result means no prefab is configured for the current evolution, so the
			// coroutine ends and leaves the entry registered.
			var cartoonFx = cartoonFxEffect.GetCartoonFxForEvolution();
			if (cartoonFx == null)
			{
				Debug.LogError("GetCartoonFxForEvolution returned null!");
				yield break;
			}

			var fxRotation = cartoonFx.Prefab.transform.rotation;
			if (AdjustFxRotationToChar)
			{
				var fxEuler = fxRotation.eulerAngles;
				var charRotationY = FrogIk.Instance.transform.eulerAngles.y;
				// Only the yaw is replaced, turning the effect against the character: a character
				// yaw of 90 gives -90, which is 270. The prefab's pitch and roll are kept.
				fxEuler.y = charRotationY - 180;
				fxRotation.eulerAngles = fxEuler;
			}

			var cartoonFxToCreate = cartoonFx.Prefab;
			var cartoonFxOffset = cartoonFx.Offset;

			#region override the Fx if its TakeMedicine and we've an valid PotionEffect

			// The potion prefab replaces the configured one only when a FxPotionEffect matches.
			// For TakeMedicine with any potion the offset is zeroed even when no match is found.
			var potionEffect = Player.Instance.LastUsedPotionEffect;
			if (animationType == Enums.AnimationType.TakeMedicine && potionEffect != PotionEffect.None)
			{
				var fx = GetCartoonFxForPotion(potionEffect);
				if (fx)
				{
					cartoonFxToCreate = fx;
				}
				// disable offset because of potion specific fx
				cartoonFxOffset = Vector3.zero;
			}

			#endregion

			// Spawned at the character's root. Each Translate below moves it in its own rotated
			// space, so the offsets follow the yaw set above.
			var theCartoonFx = (GameObject)Instantiate(cartoonFxToCreate, FrogIk.Instance.transform.position, fxRotation);
			theCartoonFx.transform.Translate(cartoonFxOffset);

			#region Corrections in the animator screen

			// With the animator-controlled camera, facing East adds (0.9, 0, 1), except for
			// OpenMenu and Shaking, and Cleaned adds a further (0.6, 0, -2) for a total of (1.5,
			// 0, -1). Facing North adds (-0.4, 0.2, 0), except for OpenMenu.
			if (MenuCamera.Instance.ActualCameraMode == MenuCamera.CameraMode.AnimatorContolled)
			{
				// make adjustments for the animator screen
				if (StageController.Instance.GetActualStageDirection() == Stage.StageDirection.East &&
					animationType != Enums.AnimationType.OpenMenu && animationType != Enums.AnimationType.Shaking)
				{
					theCartoonFx.transform.Translate(new Vector3(0.9f, 0f, 1f));
					if (animationType == Enums.AnimationType.Cleaned)
					{
						theCartoonFx.transform.Translate(new Vector3(0.6f, 0f, -2f));
					}
				}

				if ((StageController.Instance.GetActualStageDirection() == Stage.StageDirection.North) &&
					animationType != Enums.AnimationType.OpenMenu)
				{
					theCartoonFx.transform.Translate(new Vector3(-0.4f, 0.2f, 0f));
				}
			}

			#endregion

			if (FirstThreeMinutesController.Instance.IsInTutorial() && cartoonFx.ApplyTutorialOffset)
			{
				theCartoonFx.transform.Translate(TutorialOffset);
			}

			#region Bind cartoon fx to body part

			if (cartoonFx.PositionAdjustment != Enums.PositionAdjustment.None)
			{
				var positionAdjustment = cartoonFx.PositionAdjustment;
				switch (positionAdjustment)
				{
					case Enums.PositionAdjustment.MoveToTongueYPos:

						// Only direct children of the effect root move to the tongue's height and
						// keep their x and z; the parent check leaves out the root itself. With no
						// object tagged Tongue, nothing moves.
						var tongue = GameObject.FindGameObjectWithTag("Tongue");
						if (tongue)
						{
							// all the childs from the main Fx-Transform
							foreach (var transform in theCartoonFx.GetComponentsInChildren<Transform>())
							{
								if (transform.parent == theCartoonFx.transform)
								{
									var newPos = transform.transform.position;
									newPos.y = tongue.transform.position.y;
									transform.transform.position = newPos;
								}
							}
						}

						break;
					default:
						DebugController.LogWarning("Unknown PositionAdjustment of " + cartoonFx.PositionAdjustment + " for CartoonFx");
						break;
				}
			}

			#endregion
			
			// Named after the evolution prefab even when a potion prefab was spawned instead.
			theCartoonFx.name = cartoonFx.Prefab.name;

            // The communicator raises OnFxDestroyed when this object dies, which removes its
            // registration.
            var theCartoonFxCommunicator = theCartoonFx.AddComponent<CartoonFxCommunicator>();
			theCartoonFxCommunicator.Init(uniqueAnimationId, animationType);

			// Links the instance to the first entry with this id and marks it created, so a later
			// cancel stops it instead of just flagging it.
			StoreCartoonFxReference(uniqueAnimationId, theCartoonFx);

			// CatchSnow effects stay at their spawn position instead of following the bone.
			if (cartoonFxEffect.behaviorAnimation != Enums.AnimationType.CatchSnow)
			{
				theCartoonFx.transform.parent = theParent;
			}
		}
		else
		{
			if (ConsoleDebugOutput)
			{
				print("*** " + Time.time + " | CartoonFxController: " + cartoonFxEffect.behaviorAnimation + " has to be canceled!");
			}

			RemoveCartoonFxFromRegistrationList(uniqueAnimationId);
		}
	}

	/// <summary>
	/// With instant set, the object is destroyed at the end of the frame. Otherwise emission and
	/// looping are switched off so live particles can finish. In both cases FxDestroyer is added
	/// unless a SuicideParent is present, and it destroys the object once no child particle system
	/// is playing.
	/// </summary>
	public void SwitchOfCartoonFxEffectAndDestroy(GameObject theCartoonFx, bool instant)
	{
		if (instant)
		{
			Destroy(theCartoonFx);
		} else
		{

			var particleSystems = theCartoonFx.GetComponentsInChildren<ParticleSystem>();

			foreach (var fx in particleSystems)
			{
				fx.emissionRate = 0;
				fx.enableEmission = false;
				fx.loop = false;
			}
		}

		if (theCartoonFx.GetComponent<SuicideParent>() == null)
		{
			theCartoonFx.AddComponent<FxDestroyer>();
		}
	}

	/// <summary>
	/// Each entry with the id is handled: a live effect is stopped and its entry dropped. A delayed
	/// effect not yet spawned is only flagged, so its coroutine sees CancelFx and removes the entry
	/// itself. Anything else counts as finished and is dropped; a destroyed effect compares equal
	/// to null in Unity, so it lands in that last case.
	/// </summary>
	public void RemoveCartoonFxOfAnimationId(uint uniqueAnimationId, bool instant = false)
	{
		var cartoonFxToRemoveFromList = new List<CartoonFxData>();
		foreach (var cartoonFxData in registeredCartoonFx)
		{
			if (cartoonFxData.UniqueAnimationId == uniqueAnimationId)
			{
				if (cartoonFxData.TheCartoonFx != null)
				{
					if (ConsoleDebugOutput)
					{
						print("*** Has to cancel the CartoonFx of " + cartoonFxData.AnimationType + "(Id:" + uniqueAnimationId + "): stop it now!");
					}

					SwitchOfCartoonFxEffectAndDestroy(cartoonFxData.TheCartoonFx, instant);
					cartoonFxToRemoveFromList.Add(cartoonFxData);
				}
				else if (cartoonFxData.IsDelayed && !cartoonFxData.HasBeenCreated)
				{
					if (ConsoleDebugOutput)
					{
						print("*** Has to cancel the CartoonFx of " + cartoonFxData.AnimationType + "(Id:" + uniqueAnimationId + "): CartoonFx not yet created, so cancel it!");
					}

					cartoonFxData.CancelFx = true;
				}
				else
				{
					if (ConsoleDebugOutput)
					{
						print("*** Has to cancel the CartoonFx of " + cartoonFxData.AnimationType + "(Id:" + uniqueAnimationId + "): The CartoonFx seems to be over, nothing to do, remove it from the list now!");
					}

					cartoonFxToRemoveFromList.Add(cartoonFxData);
				}
			}
		}
		// Removal waits until after the loop because changing a List inside foreach throws
		// InvalidOperationException.
		foreach (var cartoonFxData in cartoonFxToRemoveFromList)
		{
			registeredCartoonFx.Remove(cartoonFxData);
		}
	}

	private bool NeedToCancelCartoonFxCreation(uint uniqueAnimationId)
	{
		foreach (var cartoonFxData in registeredCartoonFx)
		{
			if (cartoonFxData.UniqueAnimationId == uniqueAnimationId)
			{
				return cartoonFxData.CancelFx;
			}
		}
		// With no entry for the id, creation goes ahead.
		return false;
	}

	private void RemoveCartoonFxFromRegistrationList(uint uniqueAnimationId)
	{
		foreach (var cartoonFxData in registeredCartoonFx)
		{
			if (cartoonFxData.UniqueAnimationId == uniqueAnimationId)
			{
				// Only the first matching entry is removed, and returning at once stops the
				// enumeration over the changed list.
				registeredCartoonFx.Remove(cartoonFxData);
				if (ConsoleDebugOutput)
				{
					print ("*** Removed CartoonFx of typ " + cartoonFxData.AnimationType + " that belong to Animation " + cartoonFxData.UniqueAnimationId + " from the RegisteredCartoonFx-List!");
				}
				return;
			}
		}

		if (ConsoleDebugOutput)
		{
			print ("*** Unable to find a CartoonFx in the RegisteredCartoonFx-List with the UniqueAnimationId " + uniqueAnimationId);
		}
	}

	private void StoreCartoonFxReference(uint uniqueAnimationId, GameObject theCartoonFx)
	{
		foreach (var cartoonFxData in registeredCartoonFx)
		{
			if (cartoonFxData.UniqueAnimationId == uniqueAnimationId)
			{
				cartoonFxData.TheCartoonFx = theCartoonFx;
				cartoonFxData.HasBeenCreated = true;
				return;
			}
		}
	}

	public void DeregisterCartoonFx(uint uniqueAnimationId)
	{
		RemoveCartoonFxFromRegistrationList(uniqueAnimationId);
	}
	
	private void OnFxDestroyed(uint uniqueAniamtionId)
	{
		DeregisterCartoonFx(uniqueAniamtionId);
	}

	private GameObject GetCartoonFxForPotion(PotionEffect potionEffect)
	{
		// The first FxPotionEffect with a matching EffectTyp wins; null makes the caller keep the
		// configured prefab.
		foreach (var fxPotionEffect in PotionEffects)
		{
			if (fxPotionEffect.EffectTyp == potionEffect)
			{
				return fxPotionEffect.FxPrefab;
			}
		}
		return null;
	}
}
