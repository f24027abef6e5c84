using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Ngui atlas animation. Attach to a sprite and specify a common sprite prefix such as "idle" and you
/// wil have your sprite animated with all of the sprites starting with that prefix.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class MyUIAnimation : MonoBehaviour
{
  /// <summary>
  /// Delegate callback when the animation has finished.
  /// </summary>

  public delegate void AnimationOver();
  public AnimationOver animationOver;

  /// <summary>
  /// Prefix filter -- only sprites containing this text will be kept.
  /// It's common for many sprites to share the same prefix, such as "idle0001", "idle0002", "idle0003", etc.
  /// </summary>

  public string mPrefix = string.Empty;

  /// <summary>
  /// Animation framerate.
  /// </summary>
  public float mFPS = 30f;
  private UnityEngine.Transform cur_tran;

  /// <summary>
  /// Whether the animation will loop when it's done.
  /// </summary>
  [HideInInspector][SerializeField] bool mLoop = true;

  /// <summary>
  /// Rebuild the sprite list first thing.
  /// </summary>

  void Start () { RebuildSpriteList(); }

  /// <summary>
  /// Advance the animation.
  /// </summary>
  /// 

  bool mActive = true;
  float mDelta = 0f;
  int mIndex = 0;
  public bool is_checking_stop = false;
  BetterList<string> mSpriteNames = new BetterList<string>();
  UISprite mSprite;
  private int cur_frame = 0;
  public float m_sprite_size = 1;
  public int m_ani_times = 1;
  public float m_interval_time = 0F;
  private float m_run_interval;
  public bool m_need_disable_when_re_name;

  // 动画每帧图片的数量。
  private BetterList<int> sp_name_frames = new BetterList<int>();

  /// <summary>
  /// With is_checking_stop, each sprite is held until cur_frame reaches the number parsed from the
  /// next sprite's name, so name numbers act as frame timestamps rather than one frame per sprite.
  /// </summary>
  void Update ()
  {
    if (mActive && mSpriteNames.size > 1 && Application.isPlaying && mFPS > 0f)
    {
      mDelta += Time.deltaTime;
      float rate = 1f / mFPS;

      if (rate < mDelta)
      {
        if (is_checking_stop) {
          if (mIndex == 0 && cur_frame == 0) {
            cur_frame = sp_name_frames[0];
            if (mActive) {
              mSprite.spriteName = mSpriteNames[mIndex];
              mSprite.enabled = true;
              MyMakePixelPerfect();
            }

            // A nonzero interval makes the first sprite wait a random 80%-120% of m_interval_time
            // before the cycle continues.
            if (m_interval_time != 0F) {
              if (mDelta < m_run_interval) {
                return;
              } else {
                if ((mIndex + 1) < mSpriteNames.size) {
                  mIndex++;
                }
                m_run_interval = UnityEngine.Random.Range(m_interval_time * 0.8F, m_interval_time * 1.2F);
                mDelta = rate;
              }
            }
          }
          // End of one pass: m_ani_times counts down, the finish callback fires once and is
          // cleared, and once the count is spent playback continues only if looping.
          if ((mIndex + 1) >= mSpriteNames.size) {
            mIndex = 0;
            cur_frame = 0;
            m_ani_times--;
            if (m_ani_times <= 0 && animationOver != null) {
              animationOver();
              animationOver = null;
            }

            if (m_ani_times > 0) {
              mActive = true;
            } else {
              mActive = loop;
            }
          } else {
            // Reads sp_name_frames[mIndex + 1], so every sprite name must yield a parsable number
            // or the two lists fall out of step.
            if ((cur_frame += 1) >= sp_name_frames[mIndex + 1]) {
              mIndex++;
            }
          }
        } else {
          if ((mIndex += 1) >= mSpriteNames.size) {
            mIndex = 0;
            mActive = loop;
          }
        }

        if (mActive) {
          mSprite.spriteName = mSpriteNames[mIndex];
          mSprite.enabled = true;
          MyMakePixelPerfect();
        }

        // Advance the frame
        mDelta = (rate > 0f) ? mDelta - rate : 0f;
      }
    } else if (mActive && mSpriteNames.size == 1 && Application.isPlaying && mFPS > 0f) {
      if (mActive && mSprite.spriteName != mSpriteNames[0]) {
        mSprite.spriteName = mSpriteNames[0];
      }
      mSprite.enabled = true;
      MyMakePixelPerfect();
    }
  }

  void MyMakePixelPerfect() {
    if (mSprite == null) { return; }
    if (m_sprite_size == 1) {
      mSprite.MakePixelPerfect();
    } else {
      UiUtil.SetObjAdaptSpriteSize(cur_tran, m_sprite_size);
    }
  }

  /// <summary>
  /// Rebuild the sprite list after changing the sprite name.
  /// </summary>

  private void RebuildSpriteList() {
    if (cur_tran == null) {
      cur_tran = transform;
    }

    // Playback stays paused until Reset at the end turns it back on.
    mActive = false;

    if (mSprite == null) mSprite = GetComponent<UISprite>();
    mSpriteNames.Clear();
    sp_name_frames.Clear();

    if (mSprite != null && mSprite.atlas != null)
    {
      List<UISpriteData> sprites = mSprite.atlas.spriteList;

      int num;
      for (int i = 0, imax = sprites.Count; i < imax; ++i)
      {
        UISpriteData sprite = sprites[i];

        if (!String.IsNullOrEmpty(mPrefix))
        {
          if (sprite.name.StartsWith(mPrefix))
          {
            mSpriteNames.Add(sprite.name);

            // 抠帧数
            List<string> num_strs = new List<string>();
            Util.SkipAndGetNumStr(sprite.name, ref num_strs);
            // Only the last digit group in the name counts; names without one add a sprite but no
            // frame number.
            if (Int32.TryParse(num_strs[num_strs.Count - 1], out num)) {
              sp_name_frames.Add(num);
            }
          }
        }
      }

      // Sort the names alphabetically
      mSpriteNames.Sort(string.Compare);
      // Frame numbers are sorted separately from names; they only line up when name order matches
      // numeric order, as with zero-padded numbers.
      sp_name_frames.Sort(SortFunc);
      
      if (mSpriteNames.size > 0 && mSprite != null) {
        mSprite.spriteName = mSpriteNames[0];
        MyMakePixelPerfect();
        if (m_need_disable_when_re_name) {
          mSprite.enabled = false;
        }
      }
    }
    Reset();
  }

  /// <summary>
  /// Never returns 0, so equal values are ordered arbitrarily.
  /// </summary>
  private int SortFunc(int a, int b) {
    int data = a < b ? -1 : 1;
    return data;
  }

  public float GetPlayOnceTime() {
    RebuildSpriteList();
    print("count" + mSpriteNames.size);
    // Frames between first and last sprite at mFPS: 31 sprites at 30 fps gives 1 second. Ignores
    // per-sprite frame counts.
    return (float)((mSpriteNames.size - 1) * (1.0 / mFPS));
  }

  public void ResetToFirstSprite() {
    mActive = true;
    mIndex = 0;
    if (mSpriteNames.size > 0) {
      mSprite.spriteName = mSpriteNames[mIndex];
    }
    MyMakePixelPerfect();
  }

  public void Reset() {
    mActive = true;
    mIndex = 0;
  }

  public int frames { get { if (mSpriteNames.size == 0) { RebuildSpriteList(); } return mSpriteNames.size; } }
  public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
  public bool loop { get { return mLoop; } set { mLoop = value; } }
  public bool isPlaying { get { return mActive; } }
}
