/// <summary>
/// One step of the beginner guide, held as plain fields. It names the action and scene, the object
/// to click (and a child object inside a scrolled list), the camera placement and scroll position,
/// the overlay, text and caption, the arrow and border, and a delay. INVAILD_ACTION_TYPE (-1) is
/// the m_action_type value for a step with no action. The arrow direction is kept twice so the iPad
/// layout can use its own direction.
/// </summary>
public struct BaseGuideStep
{
    public const int INVAILD_ACTION_TYPE = -1;

    public int m_action_type;     //行为类型
    public int m_scene_type;    //场景类型
    public int m_base_id;       //对应步骤

    public string m_target_click_obj;       //目标点击物件
    public string m_sub_target_click_obj;   //UI滑动点击子物体
    public bool m_force_check;              //只允许强制点击

    public string m_camera;                         //相机定位
    public string m_scroll_camera_name;   //滑动物件名称
    public float m_scroll_camera_pos;     //滑动列表需要定位的位置

    public bool m_black_layer;            //是否有黑色图层
    public string m_label;                //文字引导
    public string m_people_icon_name;            //人物图标名称
    public int m_caption_status;           //需要出现在新手引导箭头外面的点击叉号

    public int m_click_button_type;  //执行的按钮类型在Action.cs中

    public string m_param;                //需要的参数

    public string m_msg_recev_obj;        //返回消息接收对象

    public int m_arrow_direction;           //箭头方向
    public int m_ipad_arrow_direction;      //IPAD箭头方向(主要处理箭头遮盖住物件问题)
    public bool m_show_arrow;               //是否显示箭头
    public int m_target_border;

    public float m_delay_time;
}
