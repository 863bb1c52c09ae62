/*
 * Pauses and resumes myParticles when OnPauseGame or OnResumeGame runs.
 */
using UnityEngine;

public class ParticleFX : MonoBehaviour
{
	public ParticleSystem myParticles;


	private void OnPauseGame()
	{
		myParticles.Pause();
	}

	private void OnResumeGame()
	{
		myParticles.Play();
	}

}
