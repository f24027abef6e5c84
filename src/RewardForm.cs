/*
 * Holds the reward that OnClickHandle sends to RewardDialog in place of the button's own action.
 */
using UnityEngine;

public class RewardForm : MonoBehaviour {
  public Reward m_reward;
}
