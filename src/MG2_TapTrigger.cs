/*
 * Passes a click on this object to MG2_Controller.CheckTap with HoleNumber.
 */
using UnityEngine;

public class MG2_TapTrigger : MonoBehaviour
{
    public int HoleNumber;
	
	private Ray ray;
	private RaycastHit hit;
	
	void OnClick()
	{
		MG2_Controller.Instance.CheckTap(HoleNumber);		
	}
}
