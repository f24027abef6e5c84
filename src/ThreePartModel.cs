/*
 * Lazily creates one shared instance on first access; its Init adds a PluginMsgHandler to the
 * manager object when none is attached.
 */
using UnityEngine;

public class ThreePartModel {
	private static ThreePartModel m_instance = null;

	public ThreePartModel()
	{

	}

	public static ThreePartModel Instance
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = new ThreePartModel();            
			}
			
			return m_instance;
		}
	}

	public void Init()
	{
		PluginMsgHandler temp = Manager.GetManagerObj().GetComponent<PluginMsgHandler>();
		// Checking first means repeated Init calls do not add a second handler.
		if(temp == null)
		{
			Manager.GetManagerObj().AddComponent<PluginMsgHandler>();
		}
	}
}
