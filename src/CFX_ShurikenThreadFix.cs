/*
 * Emission on all particle systems here and below is off during Awake. One frame later it is
 * re-enabled and each system is played with its children.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;
	
	void Awake ()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem s in systems)
		{
			s.enableEmission = false;
		}
		
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame ()
	{
		yield return null;  // wait 1 frame
		
		foreach (ParticleSystem ps in systems)
		{
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
