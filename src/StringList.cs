/*
 * A serializable list of strings; Add keeps duplicates, and Contains compares by value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StringList
{
	public List<string> List = new List<string>();

	public bool Contains(string item)
	{
		return List.Contains(item);
	}

	public void Add(string item)
	{
		List.Add(item);
	}
}
