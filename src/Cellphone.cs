/*
 * Drives a phone prop that, while enabled, copies the pose of a slot object until it is dropped,
 * then becomes physical, is flung with random force and spin, and is removed after a timer.
 * EnablePhone and DisablePhone switch it on and off and report the state to AnimationController.
 * The first Platform contact spawns an impact effect and restarts the removal timer, and a damage
 * effect appears once the phone has come to rest. Removal parks the object at disablePosition
 * instead of destroying it, so the same phone can be enabled again.
 */
using UnityEngine;

public class Cellphone : MonoBehaviour {
	
	/// <summary>
	/// Seconds from a drop, or from the first platform contact, until Kill runs.
	/// </summary>
	public const float timeToLive = 5.0f;
	public GameObject HitGroundEffect;
	public GameObject DamageEffect;
	public GameObject DestroyEffect;
	
	private const float minForce = 100.0f;
	private const float maxForce = 150.0f;
	private const float torqueStrenght = 10.0f;
	private const float upwardsModifier = 0.1f;
	private const float explosionRadius = 0.0f;
	private bool didHitTheGround;
	private bool damageEffectCreated;
	private ParticleSystem damageEffectEmitter;
	/// <summary>
	/// Where the phone is parked while disabled or after exploding.
	/// </summary>
	private Vector3 disablePosition = new Vector3(0,-100,-20);
	private Renderer theCellphoneRender;
	private GameObject cellphoneSlot;
	private bool dropped;
	private bool isEnabled;
	private Quaternion particleRotation;	
	
	void Awake(){
		theCellphoneRender = gameObject.transform.FindChild("Cellphone_mesh").GetComponent<Renderer>();
	}
	
	void Update () {
		
		if (!isEnabled){
			return;
		}
		
		
		// While held, the phone copies the slot's position and rotation every frame until Drop
		// sets dropped.
		if (cellphoneSlot != null && !dropped){
			transform.position = cellphoneSlot.transform.position;
			transform.rotation = cellphoneSlot.transform.rotation;
		}
		
		if (didHitTheGround && !damageEffectCreated){
			// Speed is compared with upwardsModifier (0.1), so a speed of 0.05 passes. The effect
			// is made once per cycle because damageEffectCreated is cleared only in ResetFlags.
			if (rigidbody.velocity.magnitude <= upwardsModifier){
				GameObject o = (GameObject) Object.Instantiate(DamageEffect, transform.position, particleRotation);	
				// Parenting keeps the effect on the phone, and the stored emitter lets Explode
				// stop its emission.
				o.transform.parent = transform;
				damageEffectEmitter = o.GetComponent<ParticleSystem>();
				damageEffectCreated = true;
			}
		}
	}
	
	public void SetCellphoneSlot(GameObject slot){
		cellphoneSlot = slot;
	}
	
	private void Drop() {
		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: Drop() call...");
		}
		SetRigidbody( true );
		dropped = true;
		Vector3 randomDir = Random.insideUnitSphere;
		// A force between 100 and 150 is applied at the phone's own position, and the torque comes
		// from a random vector inside the unit sphere scaled by 10.
		rigidbody.AddExplosionForce( Random.Range( minForce, maxForce ), transform.position, explosionRadius, upwardsModifier );
		rigidbody.AddRelativeTorque( randomDir * torqueStrenght );
 
		// This schedules Kill even if the phone never lands.
		Invoke ("Kill", timeToLive);
	}
	
	private void OnCollisionEnter(Collision collision){
		// Only the first Platform contact in each cycle counts.
		if (collision.collider.tag.Equals("Platform") && !didHitTheGround){
			didHitTheGround = true;
			particleRotation = Quaternion.FromToRotation (Vector3.right, collision.contacts[0].normal);
			Object.Instantiate(HitGroundEffect, collision.contacts[0].point, particleRotation);
			// Restarting the timer gives the phone a full timeToLive after landing.
			CancelInvoke ("Kill");
			Invoke ("Kill", timeToLive);
		}
	}
	
	private void Kill () {
		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: Kill() call...");
		}
		Explode();
		DisablePhone();
	}
	
	public void Explode(){
		if (damageEffectEmitter){
			damageEffectEmitter.enableEmission = false;
		}

		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: Explode() call...");
		}

		// The destroy effect is spawned only while a camera can see the phone.
		if (theCellphoneRender.isVisible){
			Object.Instantiate(DestroyEffect, transform.position, DestroyEffect.transform.rotation);
		}
		
		transform.position = disablePosition;
	}
	
	public void DisablePhone(){
		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: DisablePhone() call...");
		}
		isEnabled = false;
		SetRigidbody(false);
		transform.position = disablePosition;
		ResetFlags();
		AnimationController.Instance.SetUsingCellphone(false);
	}
	
	public void EnablePhone(){
		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: EnablePhone() call...");
		}
		// Re-enabling an active phone first explodes the old one and cancels its pending Kill.
		if (isEnabled){
			Explode();
			CancelInvoke ("Kill");
		}

		isEnabled = true;
		SetRigidbody(false);
		ResetFlags();
		AnimationController.Instance.SetUsingCellphone(true);
	}
	
	private void ResetFlags(){
		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: ResetFlags() call...");
		}
		didHitTheGround = false;
		dropped = false;
		damageEffectCreated = false;
	}

	private void SetRigidbody(bool rigidbodyIsEnabled){
		if (AnimationController.Instance.DebugOutput.ConsoleCellphone){
			print(Time.time + " | Cell: SetRigidbody(" + rigidbodyIsEnabled + ") call...");
		}
		// The phone is kinematic with no gravity while held and fully simulated once dropped.
		rigidbody.isKinematic = !rigidbodyIsEnabled;
		rigidbody.useGravity = rigidbodyIsEnabled;
	}
}
