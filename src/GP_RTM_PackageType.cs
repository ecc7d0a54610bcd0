/*
 * Two package delivery modes: reliable as 0 and unreliable as 1.
 */
using UnityEngine;

public enum GP_RTM_PackageType {
	RELIABLE = 0,
	UNRELIABLE = 1

}
