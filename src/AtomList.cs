/*
 * Serializable wrapper for a list of atoms; the comeback maps hold these.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AtomList
{
	public List<Atom> List = new List<Atom>();
}
