/*
 * Runs effect objects through simulated frames and checks when they go away. An effect made from a
 * prefab is destroyed about half a second after its particle system stops, while the prefab stays.
 * One set to OnlyDeactivate is only switched off and can be used again. FxDestroyer removes its
 * object only once every child system has stopped. The constructor's Engine.Reset gives each test
 * fresh engine state.
 */
using UnityEngine;
using Xunit;

// Effects clear themselves away once their particles have stopped (CFX_AutoDestructShuriken, FxDestroyer).
[Collection("Engine")]
public class EffectsTests
{
    public EffectsTests() { Engine.Reset(); }

    /// <summary>
    /// Runs whole frames until at least the given seconds of game time have passed, so a call may
    /// run one frame past that; 0.6 covers the half-second wait with a margin.
    /// </summary>
    static void Play(float seconds) { for (float t = 0; t < seconds; t += Engine.FrameStep) Engine.RunFrame(); }

    [Fact]
    public void AnEffectFromAPrefabIsDestroyedHalfASecondAfterItsParticlesStop()
    {
        GameObject prefab = Engine.CreatePrefab("Sparkle");
        prefab.AddComponent<CFX_AutoDestructShuriken>();
        var effect = (GameObject)Object.Instantiate(prefab);

        Play(2f);
        Assert.True(effect != null);
        effect.GetComponent<ParticleSystem>().Stop();
        Play(0.6f);

        Assert.True(effect == null);
        // Only the copy is gone; the prefab it was made from is still there.
        Assert.True(prefab != null);
    }

    [Fact]
    public void AnEffectMeantForReuseIsOnlyDeactivated()
    {
        var effect = new GameObject("Sparkle");
        effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        effect.GetComponent<ParticleSystem>().Stop();
        Play(0.6f);

        Assert.True(effect != null);
        Assert.False(effect.activeSelf);
        effect.GetComponent<ParticleSystem>().Play();
        effect.SetActive(true);
        Play(1f);
        Assert.True(effect.activeSelf);
    }

    [Fact]
    public void FxDestroyerWaitsForEveryChildSystem()
    {
        var fx = new GameObject("Fx");
        fx.AddComponent<FxDestroyer>();
        var first = new GameObject("first").AddComponent<ParticleSystem>();
        var second = new GameObject("second").AddComponent<ParticleSystem>();
        first.transform.parent = fx.transform;
        second.transform.parent = fx.transform;

        first.Stop();
        Play(0.5f);
        Assert.True(fx != null);
        second.Stop();
        Engine.RunFrame();
        // One frame after the last child stops is enough, and the children are removed along with
        // their parent.
        Assert.True(fx == null);
        Assert.True(first == null);
    }
}
