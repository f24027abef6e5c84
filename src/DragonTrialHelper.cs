/*
 * Coroutine that waits for login to finish and no guide to run, then for the trial to be
 * initialised, then each second compares the locally saved attack count for the current mode with
 * the server's count and sends an attack request when the local count is ahead. It loops forever
 * once started by DragonTrialModel.
 */
using UnityEngine;
using System.Collections;
public class DragonTrialHelper : UnityEngine.MonoBehaviour
{
  	public IEnumerator CheckLocalDataSync()
	{
		while(!DataManager.LoginOver || GuideModel.IsGuideing())
		{
			yield return new WaitForSeconds(1);
		}

		while(!DragonTrialModel.CheckDragonTrialHasInit())
		{
			yield return new WaitForSeconds(2);
		}

		while(true)
		{
			DragonTrialMonster monster = DragonTrialModel.GetDragonTrialMonsterInfo();
			int cur_attack_times = 0;
			int status = DragonTrialModel.GetDragonTrialStatus();
			if (status == 0)
			{
				if (ConfigUtil.HasField(ConfigType.DRAGON_TRIAL_ATTACK))
				{
					cur_attack_times = ConfigUtil.GetIntField(ConfigType.DRAGON_TRIAL_ATTACK);
				}
			} 
			else 
			if (status == 1) 
			{
				if (ConfigUtil.HasField(ConfigType.DRAGON_VIOLENT_TRIAL_ATTACK))
				{
					cur_attack_times = ConfigUtil.GetIntField(ConfigType.DRAGON_VIOLENT_TRIAL_ATTACK);
				}
			} 
			else 
			{
				// Any other status, including -1 with no monster data, leaves the target at 0, so
				// no request is sent.
				yield return new WaitForSeconds(1);
			}

			if (cur_attack_times > monster.m_cur_attack_times) 
			{
				cur_attack_times = DragonTrialModel.CurrentAttackTimes(cur_attack_times);

				if(cur_attack_times > monster.m_cur_attack_times)
				{
				    if (cur_attack_times != 10 || monster.m_cur_attack_times != 0)
				    {
					    MdNetParam param = DragonTrialModel.RequestAttackMonster(status, cur_attack_times);
					    NetProtocol.AsyncRequest(param);
				    }
				}
			}
			yield return new WaitForSeconds(1); 
		}
	}
}
