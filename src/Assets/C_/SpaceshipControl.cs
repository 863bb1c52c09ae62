using UnityEngine;

//
// SpaceshipControl: la nave de Willy en las secuencias de aterrizaje (mapa 01, sala de pruebas). El motor son las
// partículas de sus hijos y su AudioSource (en bucle); PlaySound toca el sonido de la tabla con esa etiqueta.
//
public class SpaceshipControl : MonoBehaviour
{
	[System.Serializable]
	public class ShipSound
	{
		public string tag;			// "LANDING_SYSTEM", "OPEN_DOOR"...
		public AudioClip clip;
		public float volume = 1f;
	}

	public ShipSound[] sounds = new ShipSound[0];

	private ParticleSystem[] engineParticles;
	private AudioSource engineAudio;
	private bool isEngineStarted;


	void Awake()
	{
		engineParticles = GetComponentsInChildren<ParticleSystem>();
		engineAudio = GetComponent<AudioSource>();
	}


	public void StartEngine()
	{
		if(isEngineStarted) return;
		isEngineStarted = true;

		for(int i = 0; i < engineParticles.Length; i++)
		{
			engineParticles[i].Play();
		}

		if(engineAudio != null)
		{
			engineAudio.volume = SoundManager.instance.fxMasterVolume;
			engineAudio.Play();
		}
	}


	public void StopEngine()
	{
		if(!isEngineStarted) return;
		isEngineStarted = false;

		for(int i = 0; i < engineParticles.Length; i++)
		{
			engineParticles[i].Stop();
		}

		if(engineAudio != null) engineAudio.Stop();
	}


	public void PlaySound(string tag)
	{
		for(int i = 0; i < sounds.Length; i++)
		{
			if(sounds[i] != null && sounds[i].tag == tag)
			{
				SoundManager.instance.PlaySoundAtPosition(sounds[i].clip, transform.position, -1, sounds[i].volume, 1f);
				return;
			}
		}
	}
}
