/*
 * Base hooks for a reusable map cell: every hook is empty and CanReuse always returns true, so
 * subclasses override only what they need.
 */
using UnityEngine;

public class CellControl : MonoBehaviour {
	public virtual void Init() {
	}

	public virtual void SetMapBlock(bool force = false) {
	}

	public virtual void ClearMapBlock() {
	}

	public virtual void SetSelected(){
	}

	public virtual void SetUnSelect(){
	} 

	public virtual bool CanReuse() {
		return true;
	}
}
