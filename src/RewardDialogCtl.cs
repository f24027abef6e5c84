/*
 * Opens the reward dialog by passing the message's reward and anchor transform into the view
 * parameters and rendering; closing renders the view again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RewardDialogCtl : WindowBaseCtl {
	public override IEnumerator action_open(Hashtable map) {
		yield return StartCoroutine(base.action_open(map));
		var reward = ((Reward)map["reward"]);
		var trans = (Transform)map["trans"];
		this.AddParam(map, "reward", reward);
		this.AddParam(map, "trans", trans);
		this.RenderView(map);
	}

	public override IEnumerator action_close(Hashtable map) {
		this.RenderView(map);
		yield break;
	}
}
