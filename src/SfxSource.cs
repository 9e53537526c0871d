/*
 * Pairs an AudioSource with an activity flag for pooled sound-effect playback.
 */
using UnityEngine;

public class SfxSource : MonoBehaviour 
{    
    public bool m_active;
    public AudioSource m_audioSource;
}
