/*
 * Outcomes of an Instagram post, numbered implicitly from 0 with RESULT_OK first.
 */
using UnityEngine;

public enum InstagramPostResult {
	RESULT_OK,
	NO_APPLICATION_INSTALLED,
	USER_CANCELLED,
	SYSTEM_VERSION_ERROR,
	INTERNAL_EXCEPTION
}
