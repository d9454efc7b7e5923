/*
 * Tints this object's material at Awake with a colour picked at random from colors; a null or
 * empty list keeps the material's colour.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RenleTra
{
	public class RandomSpriteColor : MonoBehaviour {
		public List<Color> colors;
		void Awake () {
			Material mat = renderer.material;
			if (colors != null && colors.Count > 0)
			{
				int n = Random.Range(0, colors.Count);
				mat.color = colors[n];
			}
		}
	}
}
