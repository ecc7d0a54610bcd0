/*
 * Keeps a single instance across scene loads: any later copy destroys its own GameObject, and the
 * first one starts the FlurryAnalytics singleton.
 */
using UnityEngine;

public class FlurryAnalyticsListener : MonoBehaviour
{
	static private bool _instanceFound = false;
	
	void Awake()
	{
		if(_instanceFound) {
			Destroy(this.gameObject);
			return;
		}
		
		_instanceFound = true;
		DontDestroyOnLoad(this);
		
		FlurryAnalytics.Instance();
	}
}
