/*
 * A serializable wrapper around a list of ints with a membership test.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IntList
{
	public List<int> List = new List<int>();

	public bool Contains(int item)
	{
		return List.Contains(item);
	}
}
