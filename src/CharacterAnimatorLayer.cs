/*
 * Maps named animator layers to the layer indices 0, 1 and 2.
 */
using UnityEngine;

public class CharacterAnimatorLayer 
{
	public static int BaseLayer		= 0;
	public static int SitLayer		= 1;
	public static int FatArmsLayer	= 2;
}
