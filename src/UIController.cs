using UnityEngine;

/// <summary>
/// Bookkeeping for one camera used by UI windows and the depths it has handed out.
/// </summary>
public class CameraQueueObj
{
    public Transform m_uiwindow;
    public Transform m_camera;
    public Transform m_use_tran;
    public int m_camera_depth;
    public int m_layer;                        //纯OpenGL的相机层不会变动,UITexture的层会动态变化,用wind_layer+control_layer保证此处停留的层级
    public bool m_is_static_depth;             //true表示是UI窗口公用的相机，比如UILoad，UILoad的UIPanel的depth真实等于m_depth，false表示是UIController的最底层UI根节点的深度
    public BetterList<bool> m_depth_use_list;  //depth 使用 的 list , 使用为true , 未使用为false ; index 为 层级 , 从 0 开始

}

/// <summary>
/// Per-scroll-view record of its depth, its layer and its stored horizontal offset.
/// </summary>
public class ScrollInfo
{
    public Transform m_trans;
    public int m_depth;
    public int m_layer;             ///由于纯OpenGL使用了两个CAMERA ， 这里设置需要使用那个相机
    public float m_parent_x_offset; ///由于UIWidget没有offset属性,这里单独存储,根据offset来判断显示的大小图
}
