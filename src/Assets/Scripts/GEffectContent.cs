/*
 * Holds inspector references to an Animation and a UILabel for an effect.
 */
using UnityEngine;

//----------------------------------------------------------
//  GEffectContent
//----------------------------------------------------------
public class GEffectContent : MonoBehaviour
{
	public Animation 	m_anim;
	public UILabel		m_strLabel;
}
