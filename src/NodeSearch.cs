/*
 * Pairs a node id with a score so that search candidates can be ordered; CompareTo and
 * SortOnFvalue both order by the integer F only.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NodeSearch : IComparable<NodeSearch>{
	private int id;
	public int F;
	public float Fv;
	
	public NodeSearch(int i, int f)
	{
		id = i;
		F = f;
	}
	/// <summary>
	/// Sets only Fv and leaves F at 0, so entries built this way compare as equal.
	/// </summary>
	public NodeSearch(int i, float f)
	{
		id = i;
		Fv = f;
	}
	public int ID
	{
		get{return id;}
		private set{id=value;}
	}
	
	public int CompareTo(NodeSearch b){
		return F.CompareTo(b.F);
		
	}
}

/// <summary>
/// Sorting lowest Fvalue first and highest last.
/// </summary>
public class SortOnFvalue : IComparer<NodeSearch>
{
    public int Compare(NodeSearch a, NodeSearch b)
    {
        if (a.F > b.F)
        {
            return 1;
        }
        if (a.F < b.F)
        {
            return -1;
        }
        else
        {
            return 0;   
        }
    }
}
