/*
 * Asset holding the experience needed for each level, indexed from 0; an index outside the table
 * throws.
 */
using UnityEngine;

namespace RenleTra
{
		public class LevelUpTable : ScriptableObject
		{
				[SerializeField]
				int[] table;

				public int GetExpByLevel(int level)
				{
						return table[level];
				}

				public int LevelsCount {
						get {
								return table.Length;
						}
				}
		}
}
