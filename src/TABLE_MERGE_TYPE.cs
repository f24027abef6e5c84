/*
 * Three table merge modes: ALL, INC, and ALL_AND_INC combining the two.
 */
using UnityEngine;
public enum TABLE_MERGE_TYPE
{

	ALL = 0,
	INC = 1,
	ALL_AND_INC = 2,

}
