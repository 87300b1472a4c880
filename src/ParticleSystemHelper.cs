using UnityEngine;

/// <summary>
/// Plays and stops together all the particle systems under one object, e.g. the sparks of one
/// crafting stage.
/// </summary>
public class ParticleSystemHelper : MonoBehaviour
{
	#region Public
	/// <summary>
	/// Plays every particle system under this object. The systems are looked up on each call,
	/// inactive ones included, because callers may play the effect before activating its object.
	/// </summary>
	public void PlayParticles()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Play();
		}
	}

	/// <summary>
	/// Stops every particle system under this object.
	/// </summary>
	public void StopParticles()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Stop();
		}
	}
	#endregion
}
