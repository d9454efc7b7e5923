/*
 * A pathfinding grid cell holding grid indices, world coordinates, walkability, a parent link for
 * tracing a path back, and F, G, H scores that the constructor zeroes.
 */
using UnityEngine;

public class Node{
	public int x, y;
	public float yCoord;
	public float xCoord;
	public float zCoord;
	public int ID;
	public Node parent;
	public int F,H,G;
	public bool walkable = true;
	public int sortedIndex = -1;
	public Node(int indexX,int indexY,float height,int idValue, float xcoord, float zcoord, bool w, Node p=null)
	{
		x = indexX;
		y = indexY;
		yCoord = height;
		ID = idValue;
		xCoord = xcoord;
		zCoord = zcoord;
		walkable = w;
		parent = p;
		F=H=G=0;
	}
	
}
