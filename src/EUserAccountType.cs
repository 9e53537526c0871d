/*
 * Lists account kinds with explicit values, NULL at 0 through GUEST at 4.
 */
using UnityEngine;

public enum EUserAccountType {
	NULL = 0,
	NORMAL = 1,
	GOOGLE = 2,
	FACEBOOK = 3,
	GUEST = 4,
}
