/*
 * Base map-cell component whose empty virtual Init and SetMapBlock subclasses override.
 */
using UnityEngine;

public class FreeCellControl : MonoBehaviour 
{
	public virtual void Init()
	{

	}

	public virtual void SetMapBlock()
	{

	}
}
