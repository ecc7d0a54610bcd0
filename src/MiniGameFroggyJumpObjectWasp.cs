/*
 * Drives a wasp hazard in the froggy jump mini-game. OnEnable finds the Player-tagged frog,
 * shrinks the wasp to near-invisible size and subscribes it to the controller's play-state,
 * special-fly and platform-jump events. A platform jump with the frog no more than 0.3 below the
 * wasp starts wasp mode; after a one-second delay the wasp grows and chases the frog in Update,
 * and catching it counts a miss. DestroyWasp unsubscribes all three events, tweens the wasp away
 * and destroys the object six seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameFroggyJumpObjectWasp : MonoBehaviour
{
	private GameObject frog;

	private bool checkDistanceToFrog;

	private float distanceToFrog;

	private bool followingFrog;

	/// <summary>
	/// Set once wasp mode has been started and never cleared in this class, so the start-up in
	/// FollowFrog runs at most once per wasp.
	/// </summary>
	private bool startInitFollowingWasp;

	/// <summary>
	/// Counts jumps onto a different platform while the chase is on; the sixth one ends the chase.
	/// </summary>
	private int platformHitsToDestroyWasp;

	private Vector3 targetPos = Vector3.zero;

	private float startFollowingPositionY;

	private void OnEnable()
	{
		this.frog = GameObject.FindGameObjectWithTag("Player");
		this.checkDistanceToFrog = true;
		this.followingFrog = false;
		this.platformHitsToDestroyWasp = 0;
		MiniGameFroggyJumpController.OnChangePlayState += new MiniGameFroggyJumpController.OnChangePlayStateHandler(this.SetWaspDependingOnPlayState);
		MiniGameFroggyJumpController.OnSpecialFlyMode += new MiniGameFroggyJumpController.OnSpecialFlyModeHandler(this.HideWaspForSpecialFlyMode);
		MiniGameFroggyJumpController.OnPlatformJump += new MiniGameFroggyJumpController.OnPlatformJumpHandler(this.FollowFrog);
		// A near-zero scale hides the wasp until StartFollowingFrog enlarges it.
		base.transform.localScale = Vector3.one * 0.001f;
		base.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
	}

	private void Update()
	{
		if (this.checkDistanceToFrog)
		{
			this.CheckDistanceToFrog();
		}
	}

	private void CheckDistanceToFrog()
	{
		if (this.frog == null)
		{
			return;
		}
		float distance = Mathf.Abs((this.frog.transform.position - base.transform.position).magnitude);
		if (this.followingFrog)
		{
			this.targetPos = this.frog.transform.position + new Vector3(0f, 0.3f, 0f);
			// The Lerp factor deltaTime*0.55 closes about 0.9% of the gap per frame at 60 fps. The
			// target is 0.3 above the frog, so the wasp eases in and slows as it nears.
			base.transform.position = Vector3.Lerp(base.transform.position, this.targetPos, Time.deltaTime * 0.55f);
			// Coming within 0.7 units of the frog's position counts as a catch.
			if (distance < 0.7f)
			{
				this.HideWaspAndIncreaseMissCounter();
			}
		}
	}

	private void FollowFrog(float velocity, bool samePlatform)
	{
		if (!this.followingFrog)
		{
			// Positive when the frog is higher than the wasp. For example, frog y 5.0 and wasp y
			// 5.2 give -0.2, which passes the -0.3 test below and starts wasp mode.
			this.distanceToFrog = this.frog.transform.position.y - base.transform.position.y;
			if (this.distanceToFrog >= -0.3 && !this.startInitFollowingWasp)
			{
				this.startInitFollowingWasp = true;
				MiniGameFroggyJumpController.Instance.InitObjectsForWaspMode();
				base.StartCoroutine(this.StartFollowingFrog());
			}
			// Before the chase begins, a jump only tests whether to start it and never counts
			// toward escaping.
			return;
		}
		// Only jumps to a new platform count; repeated bounces on the same platform do not.
		if (!samePlatform)
		{
			this.platformHitsToDestroyWasp++;
			if (this.platformHitsToDestroyWasp == 6)
			{
				this.followingFrog = false;
				MiniGameFroggyJumpController.Instance.DeactivateWaspMode();
				this.DestroyWasp();
			}
		}
		// A jump faster than 10 shakes the wasp off at once, whatever the hit count.
		if (velocity > 10f)
		{
			this.followingFrog = false;
			MiniGameFroggyJumpController.Instance.DeactivateWaspMode();
			this.DestroyWasp();
		}
	}

	private IEnumerator StartFollowingFrog()
	{
		// The one-second wait separates wasp-mode setup from the chase. StopAllCoroutines in the
		// handlers below cancels it if the run is interrupted first.
		yield return new WaitForSeconds(1f);
		base.transform.localScale = Vector3.one * 0.6f;
		this.followingFrog = true;
		yield break;
	}

	private void HideWaspAndIncreaseMissCounter()
	{
		this.followingFrog = false;
		MiniGameFroggyJumpController.Instance.IncreaseMissCounter();
		MiniGameFroggyJumpController.Instance.DeactivateWaspMode();
		base.transform.localScale = Vector3.one * 0.001f;
		Vector3 position = base.transform.position;
		// The hidden wasp is dropped 10 units below the catch point; the exit tween in DestroyWasp
		// starts from there.
		position.y -= 10f;
		base.transform.position = position;
		this.DestroyWasp();
	}

	private void HideWaspForSpecialFlyMode(bool hideWasp)
	{
		if (hideWasp)
		{
			base.transform.localScale = Vector3.one * 0.001f;
			MiniGameFroggyJumpController.Instance.DeactivateWaspMode();
			// Only a wasp whose chase or start-up delay has begun is removed. A wasp still waiting
			// for the frog stays subscribed.
			if (this.followingFrog || this.startInitFollowingWasp)
			{
				base.StopAllCoroutines();
				this.followingFrog = false;
				this.DestroyWasp();
			}
		}
	}

	private void SetWaspDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
	{
		switch (playState)
		{
		case MiniGameFroggyJumpController.PlayState.Pause:
			// Pause only freezes the chase in Update; Play turns it back on.
			this.checkDistanceToFrog = false;
			break;
		case MiniGameFroggyJumpController.PlayState.Miss:
		case MiniGameFroggyJumpController.PlayState.SecondChance:
			this.checkDistanceToFrog = false;
			if (this.followingFrog || this.startInitFollowingWasp)
			{
				base.StopAllCoroutines();
				this.followingFrog = false;
				this.DestroyWasp();
			}
			break;
		// Init, Stop and Exit remove the wasp whatever its state, including one that never started
		// chasing.
		case MiniGameFroggyJumpController.PlayState.Init:
		case MiniGameFroggyJumpController.PlayState.Stop:
		case MiniGameFroggyJumpController.PlayState.Exit:
			base.StopAllCoroutines();
			this.followingFrog = false;
			this.checkDistanceToFrog = false;
			this.DestroyWasp();
			break;
		case MiniGameFroggyJumpController.PlayState.Play:
			this.checkDistanceToFrog = true;
			break;
		}
	}

	private void DestroyWasp()
	{
		// Delegate removal matches on target and method, so a new delegate of the same handler
		// detaches the one added in OnEnable. This stops further events from reaching a wasp on
		// its way out.
		MiniGameFroggyJumpController.OnChangePlayState -= new MiniGameFroggyJumpController.OnChangePlayStateHandler(this.SetWaspDependingOnPlayState);
		MiniGameFroggyJumpController.OnSpecialFlyMode -= new MiniGameFroggyJumpController.OnSpecialFlyModeHandler(this.HideWaspForSpecialFlyMode);
		MiniGameFroggyJumpController.OnPlatformJump -= new MiniGameFroggyJumpController.OnPlatformJumpHandler(this.FollowFrog);
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"position",
			this.frog.transform.position - new Vector3(1f, 2.5f, 0f),
			"easetype",
			iTween.EaseType.easeInSine,
			"time",
			6f
		}));
		// The 6-second delay matches the tween time, so the object is destroyed when the exit move
		// ends. The method is invoked by its string name, which must match the method below
		// exactly.
		base.Invoke("DestoryWaspForReal", 6f);
	}

	private void DestoryWaspForReal()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
