/*
 * Keeps the state for growing a UISlider toward a target value, optionally wrapping past full a
 * set number of times first. AddProgressAnimation sets the target and adds wraps; each
 * ProgressGrowUp call advances the slider by one frame's step and fires the change and finish
 * callbacks.
 */
using UnityEngine;

public class ProgressAnimation : MonoBehaviour {
  /// <summary>
  /// 进度条
  /// </summary>
  public UISlider m_slider;
  public OnProgressAnimationChange onProgressAnimationChange;
  public OnProgressAnimationFinish onProgressAnimationFinish;

  private int m_exceed_count;
  private int m_cur_exceed_count;
  private float m_end_slider;
  private float m_speed;
  private bool m_grow_done;

  /// <summary>
  /// Start resets these, so an animation added before Start has run falls back to these defaults.
  /// </summary>
  private void Start() {
    m_exceed_count = 0;
    m_cur_exceed_count = 0;
    m_end_slider = 1F;
    m_speed = 1F;
    m_grow_done = true;
  }

  private void Update() {
  }

  public void SetSpeed(int speed) {
    // Slider fraction added per second.
    m_speed = speed;
  }

  public void AddProgressAnimation(float end_slider, int exceed_count = 0) {
    // Wraps accumulate across calls until a run finishes, while the target is replaced.
    m_exceed_count = m_exceed_count + exceed_count;
    m_end_slider = end_slider;
    m_grow_done = false;
  }

  /// <summary>
  /// At speed 1 from 0.5, AddProgressAnimation(0.3, 1) climbs to 1, drops to 0 as one wrap, then
  /// climbs to 0.3, clamps there, clears the counters and fires onProgressAnimationFinish.
  /// </summary>
  private void ProgressGrowUp() {
    if (m_cur_exceed_count < m_exceed_count) {
      m_slider.value = m_slider.value + m_speed * Time.deltaTime;
      if (m_slider.value >= 1) {
        m_cur_exceed_count++;
        m_slider.value = 0;
      }
    } else {
      m_slider.value = m_slider.value + m_speed * Time.deltaTime;
      if (m_slider.value >= m_end_slider) {
        m_slider.value = m_end_slider;
        m_exceed_count = 0;
        m_cur_exceed_count = 0;
        m_grow_done = true;

        if (onProgressAnimationFinish != null) {
          onProgressAnimationFinish();
        }
      }
    }

    if (onProgressAnimationChange != null) {
      onProgressAnimationChange();
    }
  }

  public delegate void OnProgressAnimationChange();
  public delegate void OnProgressAnimationFinish();
}
