/*
 * Singleton component for debug text, with a record pairing a string and its color.
 */
using UnityEngine;

namespace RenleTra
{
	public class DebugManager:Singleton<DebugManager>
	{		
		public class DebugTxt
		{
			public string txt;
			public Color color;
		}
		
		public void AddText(string txt, Color Color)
		{
		}
		
		private void OnGUI()
		{
		}
	}
}
