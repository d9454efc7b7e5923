/*
 * Asset mapping a level to an attribute value; a level at or past the end of the table gives 0,
 * and a negative level throws.
 */
using UnityEngine;

namespace RenleTra
{
		public class RPGAttributeTable : ScriptableObject
		{
				[SerializeField]
				float[] table;

				public float GetValueByLevel(int level)
				{
						if (level < table.Length) {
								return table[level];
						}

						return 0f;
				}

				public int LevelsCount {
						get {
								return table.Length;
						}
				}
		}
}
