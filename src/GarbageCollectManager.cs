/*
 * Every 60th frame, forces a full garbage collection and prints the managed heap size before and
 * after, plus the difference in bytes and megabytes.
 */
using System;
using UnityEngine;

class GarbageCollectManager : MonoBehaviour
{
	long beforeBytes;
	long afterBytes;
	long cleanedMemoryBytesByGC;
	int frameFreq = 60;
	float cleanedMemoryMegaBytesByGC;

	void Update ()
	{
		if (Time.frameCount % frameFreq == 0) {
			beforeBytes = GC.GetTotalMemory (false);
			print ("Total memory usage BEFORE GC Collector start: " + beforeBytes);
			GC.Collect ();
			afterBytes = GC.GetTotalMemory (false);
			cleanedMemoryBytesByGC = beforeBytes - afterBytes;
			// Divides by 1024 twice, so 3145728 bytes prints as 3 mb.
			cleanedMemoryMegaBytesByGC = cleanedMemoryBytesByGC / 1024f / 1024f;
			print ("Total memory usage AFTER  GC Collector start: " + afterBytes + " | Saved " + cleanedMemoryBytesByGC + " bytes or " + cleanedMemoryMegaBytesByGC + " mb");
		}
	}
}
