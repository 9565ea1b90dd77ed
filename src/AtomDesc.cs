/*
 * Pairs an atom index with its AtomType and serializes itself through ISerializable. GetObjectData
 * writes the values under the keys "Index" and "Type", and the protected constructor reads them
 * back.
 */
using System;

[Serializable]
public class AtomDesc : System.Runtime.Serialization.ISerializable
{
    public int Index { get; set; }
	public Atom.AtomType Type { get; set; }

    public AtomDesc(int index, Atom.AtomType type)
    {
        this.Index = index;
        this.Type = type;
    }

    protected AtomDesc(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        Index = info.GetInt32("Index");
        // Read as Int32 and cast, since the enum's underlying type is int.
        Type = (Atom.AtomType)info.GetInt32("Type");
    }

    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("Index", Index);
        info.AddValue("Type", Type);
    }
}
