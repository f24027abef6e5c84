/*
 * Two implicit values: CAN_EXECUTE is 0 and LACK_LEVEL_TARGET is 1.
 */
using UnityEngine;

internal enum EXECUTE_STATUS
{
	CAN_EXECUTE,
	LACK_LEVEL_TARGET
}
