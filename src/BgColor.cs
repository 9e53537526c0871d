/*
 * Holds TableBgColor parameters, the background object and a three-step fade state.
 */
using UnityEngine;

public class BgColor
{
	public TableBgColor.Param m_tblBgColor;

	public GameObject m_bgColor 	= null;

	public enum State
	{
		FadeIn,
		Stay,
		FadeOut,
	}
}
