/*
 * Two delivery modes for real-time messages: reliable as 0, unreliable as 1.
 */
using UnityEngine;

public enum GP_RTM_MessageType {
	Reliable = 0,
	Unreliable = 1
}
