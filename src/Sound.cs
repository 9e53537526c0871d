using UnityEngine;

/// <summary>
/// One preloaded sfx clip, found by name by SoundManager.
/// </summary>
public class Sound : MonoBehaviour
{
	public string m_name;
	public AudioClip m_audioClip;
}
