/*
 * Draws lines in IMGUI by rotating the GUI matrix about the start point, drawing a texture
 * rectangle as long as the line, then rotating back. The colour overloads stretch a cached 1x1
 * texture over the rect. The texture overloads tile the texture inside a clipped group. GUI
 * drawing calls like these work only inside OnGUI.
 */
using UnityEngine;

namespace RenleTra
{
	public static class GuiHelper {
		static Texture2D _coloredLineTexture = null;
		static Color _coloredLineColor;
		public static void DrawLine( Vector2 lineStart, Vector2 lineEnd, Color color ){
			DrawLine( lineStart, lineEnd, color, 1 );
		}

		public static void DrawLine( Vector2 lineStart, Vector2 lineEnd, Color color, int thickness ){
			// The cached 1x1 texture is rebuilt only when the colour changes; alternating colours
			// rebuild it on every call, so the one it replaces is destroyed.
			if ( _coloredLineTexture == null || _coloredLineColor != color ){
				_coloredLineColor = color;
				if ( _coloredLineTexture != null ) Object.Destroy( _coloredLineTexture );
				_coloredLineTexture = new Texture2D( 1, 1 );
				_coloredLineTexture.SetPixel( 0, 0, _coloredLineColor );
				_coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
				_coloredLineTexture.Apply();
			}
			
			DrawLineStretched( lineStart, lineEnd, _coloredLineTexture, thickness );
		}

		public static void DrawLineStretched( Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness){
			Vector2 v0 = lineEnd - lineStart;
			// A line of no length draws nothing; its angle (0/0) would be NaN and spoil GUI.matrix.
			if( v0 == Vector2.zero ) return;
			
			// Atan only covers -90 to 90 degrees, so lines pointing left get 180 added: (-1, 1)
			// gives -45 + 180 = 135. A zero x gives an infinite ratio, so the angle is 90 or -90.
			float angle = (180 / Mathf.PI) * Mathf.Atan(v0.y / v0.x);
			if( v0.x < 0 ) angle += 180;
			
			if( thickness < 1 ) thickness = 1;
			
			// The rect is raised by lineHalf so the thickness sits around lineStart instead of
			// hanging below it.
			int lineHalf = (int) Mathf.Ceil(thickness / 2);
			
			GUIUtility.RotateAroundPivot( angle, lineStart );
			GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - lineHalf, v0.magnitude, thickness), texture);
			// Undoes the rotation so later GUI calls draw unrotated.
			GUIUtility.RotateAroundPivot( -angle, lineStart );
		}

		public static void DrawLine( Vector2 lineStart, Vector2 lineEnd, Texture2D texture ){
			DrawLine( lineStart, lineEnd, texture, 1 );
		}

		public static void DrawLine( Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness){
			Vector2 v0 = lineEnd - lineStart;
			if( v0 == Vector2.zero ) return;
			
			float angle = (180 / Mathf.PI) * Mathf.Atan(v0.y / v0.x);
			if( v0.x < 0 ) angle += 180;
			
			if( thickness < 1 ) thickness = 1;

			int lineHalf = (int) Mathf.Ceil(thickness / 2);
			
			Rect position = new Rect( lineStart.x, lineStart.y - lineHalf, Vector2.Distance( lineStart, lineEnd ), thickness );
			
			GUIUtility.RotateAroundPivot( angle, lineStart );
			// The group clips the tiles to the line's length and thickness, and makes the loop's
			// coordinates local to the rotated rect.
			GUI.BeginGroup( position );
			
			int pw = Mathf.RoundToInt( position.width );
			int ph = Mathf.RoundToInt( position.height );
			
			for( int y = 0; y < ph; y += (texture.height) ){
				for( int x = 0; x < pw; x += texture.width ){
					GUI.DrawTexture( new Rect( x, y, texture.width, texture.height), texture);
				}
			}
			
			GUI.EndGroup ();
			GUIUtility.RotateAroundPivot( -angle, lineStart );
		}
	}
}
