/*
 * Frees memory on a low-memory warning by unloading unused assets, then collecting garbage.
 */
using UnityEngine;

public class MemoryManager : MonoBehaviour {
	public MemoryManager() {
	}
	
	public void ReceivedMemoryWarning( string message )
	{
		DebugController.Log( "Memory Manager RECEIVED LOW MEMORY WARNING!" );

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
