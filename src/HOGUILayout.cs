/*
 * Helpers that open and close GUILayout horizontal groups padded at both ends, with flexible space
 * that centres the contents or a fixed pixel gap; each Begin call needs its matching End.
 */
using UnityEngine;
public static class HOGUILayout {
	public static void BeginHorizontalFlex(){
		BeginHorizontalFlex(null, null);
	}
	public static void BeginHorizontalFlex(GUIStyle p_style, params GUILayoutOption[] p_options){
		if(p_style!=null) GUILayout.BeginHorizontal(p_style,p_options);
		else GUILayout.BeginHorizontal(p_options);
		GUILayout.FlexibleSpace();
	}
	public static void EndHorizontalFlex(){
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
	public static void BeginHorizontalSpaced(int p_space){
		GUILayout.BeginHorizontal();
		GUILayout.Space(p_space);
	}
	public static void EndHorizontalSpaced(int p_space){
		GUILayout.Space(p_space);
		GUILayout.EndHorizontal();
	}
}
