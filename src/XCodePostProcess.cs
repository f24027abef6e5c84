using UnityEngine;
using UnityEditor;


using UnityEditor.XCodeEditor;
public static class XCodePostProcess
{
	public static string certificationId;

	public static string projectName;
	

	#if PLATFORM_CN
	public static string debug_certificationId = "iPhone Distribution: Sample Studio";
	public static string release_certificationId = "iPhone Distribution: Sample Studio";
	public static string automatic_config = "true";
	#else
	public static string debug_certificationId = "iPhone Distribution: Sample Publisher";
	public static string release_certificationId = "iPhone Distribution: Sample Publisher";
	public static string automatic_config = "false";
	#endif

}
