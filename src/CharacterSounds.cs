using UnityEngine;

/// <summary>
/// The fighter's own sounds, played on its AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CharacterSounds : MonoBehaviour
{
	#region Fields
	[SerializeField]
	AudioClip wounded;

	[SerializeField]
	AudioClip block;

	AudioSource source;
	#endregion

	#region Methods
	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	public void PlayWounded()
	{
		source.PlayOneShot(wounded);
	}

	public void PlayBlock()
	{
		source.PlayOneShot(block);
	}
	#endregion
}
