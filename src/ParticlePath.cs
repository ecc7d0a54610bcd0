/*
 * Pulls each particle toward a target object once it is older than LerpStartTime, by reading all
 * live particles every frame, moving them and writing them back.
 */
using UnityEngine;

public class ParticlePath : MonoBehaviour {
	public float LerpStartTime = 0.75f;
	public float LerpTime = 0.2f;
    public GameObject target;
   
    private ParticleSystem particleSystem;
    private ParticleSystem.Particle[] particles;
   
    void Awake()
    {
		// The target taken from GUIController replaces any value set in the inspector.
		target = GUIController.Instance.PanelLevelButton;
        particleSystem = (ParticleSystem) GetComponent("ParticleSystem");
    }
   
    void Update()
    {
        particles = new ParticleSystem.Particle[particleSystem.particleCount];
        particleSystem.GetParticles(particles);
		
        for (int i = 0; i < particles.Length; i++)
        {
			// Age is start lifetime minus remaining lifetime, so with 0.75 only particles alive
			// longer than 0.75 seconds are pulled.
			if(particles[i].startLifetime - particles[i].lifetime > LerpStartTime)
			{
				// A factor of 0.2 closes 20% of the remaining gap each frame, so the pull depends
				// on frame rate.
				particles[i].position = Vector3.Lerp(particles[i].position, target.transform.position, LerpTime);
			}
        }
       
        particleSystem.SetParticles(particles, particleSystem.particleCount);
    }
}
