using UnityEngine;

/// <summary>
/// Destroys its object once none of its particle systems is playing.
/// </summary>
public class FxDestroyer : MonoBehaviour
{
    private ParticleSystem[] particleSystems;
    
    private void Start()
    {
        // Collected once, including this object's own system. Systems added later are never
        // checked, and an empty result destroys the object on the first Update.
        particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    private void Update ()
    {
        if (particleSystems == null)
        {
            return;
        }

        // check all childs of Fx if any is still running, do nothing, else automatically destroy Fx
        foreach (var particleSystem in particleSystems)
        {
            if (particleSystem.isPlaying)
            {
                return;
            }
        }

        Destroy(gameObject);
    }
}
