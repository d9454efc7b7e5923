/*
 * Maps debug info categories to HUD text lines configured in a serialized list. DebugInfoInit must
 * run first to build the lookup table from the entries marked to show. ShowDebugLine then sends
 * text for a category to the HUD at that entry's line and color, and does nothing for categories
 * absent from the table.
 */
using System;
using UnityEngine;
using System.Collections;

namespace RenleTra
{
	[Serializable]
	public class DebugInfo
	{
		/// <summary>
		/// Explicit numbers keep serialized selections stable if members are reordered.
		/// </summary>
		public enum DebugInfoType
		{
			AVAILABLE_ENEMIES = 0,
			HERO_LEVEL = 1,
			HERO_EXP = 2,
			HERO_SPEED = 3,
			FPS = 4,
			BANK = 5,
			HERO_XY = 6,
			WAVE_INFO = 7,
			GAME_TIME = 8,
			LEVELDATA_LEVEL = 9,
			SPAWN_IDLETIME = 10,
			BAD_SPAWNS = 11,
			FIRE_RATE = 12
		}
		
		[Serializable]
		public class DebugLine
		{
			public DebugInfoType infoType;
			public int line;
			public Color color;
			public bool show = true;
		}
		
		public System.Collections.Generic.List<DebugLine> debugLines = new System.Collections.Generic.List<DebugLine>();

		public Hashtable lines;

		private Banks _banks;

		public void ShowDebugLine(DebugInfoType info_type, string txt)
		{
			
			if (lines.Contains (info_type)) {
				DebugLine line = (DebugLine)lines[info_type];
				if (line != null) {
					GameManager.instance.hud.ShowDebugText(txt, line.line, line.color);				
				}
			}
			
		}
		
		public void DebugInfoInit()
		{
			// Rebuilt from scratch, so calling this again drops earlier entries and reapplies the
			// current show flags.
			lines = new Hashtable ();

			foreach (DebugLine line in debugLines) 
			{
				if (line.show)
				{
					// A duplicate type is logged and skipped; the first entry stays.
					if (lines.ContainsKey(line.infoType)) {
						Debug.LogError("DUBLICATE: " + line.infoType);
						continue;
					}
					lines.Add(line.infoType, line);
				}
			}			
		}
	}
}
