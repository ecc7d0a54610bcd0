/*
 * Keeps the last-awakened memory GUI instance; Recenter moves it left by half the UIHelper width,
 * keeping y and z.
 */
using UnityEngine;

public class MiniGameMemoryGUIHandler : MonoBehaviour
{
	public static MiniGameMemoryGUIHandler Instance;

	private void Awake()
	{
		Instance = this;
	}

	public void Recenter()
	{
		gameObject.transform.localPosition = new Vector3(-UIHelper.Instance.GetWidth() / 2f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
	}
}
