/*
 * Holds one text unit of the game as a MonoBehaviour: its singular and plural text, two pairs of
 * audio clips, scene and gentleman restrictions, finisher data, tags and a private AtomType. One
 * SetAtom overload fills it from an AtomsListRow and the other from a JSONObject, and both turn
 * the type name into an enum through StringToAtomType. The Is* methods then classify the atom by
 * that type. Empty plural text, combo description and finisher alternative are filled from the
 * other texts, so callers can read them without checking for empty strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

[Serializable]
public class Atom : MonoBehaviour
{
	[Serializable]
	public enum AtomType
	{
		OBJECT,
		VERBPHRASE,
		AND_CONNECTOR,
		BECAUSE_CONNECTOR,
		BUT_CONNECTOR,
		FINISHER,
		COMEBACK,
		PREDICATE,
		CONTINUATION,
		
		FAIL
	}
	
	[Serializable]
	public enum ComebackStrengthType
	{
		WEAK,
		MEDIOCRE,
		STRONG
	}
	
	/// <summary>
	/// Matches the three members of ComebackStrengthType and the three names handled by
	/// IntToComebackStrengthName.
	/// </summary>
	public static int ComebackTypesCount = 3;
	
    public int Count = 1;
	
	/// <summary>
	/// Two slots each; SetAtomTypeOnInit copies Clips[0] and Clips[1] into any empty plural slot.
	/// </summary>
	public AudioClip[] Clips = new AudioClip[2];
	public AudioClip[] ClipsPlurals = new AudioClip[2];

    public string Text;
    public string TextPlural;
    public String SceneRestricted;
    public String GentelmanRestricted;
    public bool GiveToCloud = false;
    public string SubstanceGroup;
    public string FlavourGroup;
    public string ComboDesc;
    public float FinisherScore = 0;
    public string FinisherAlternative;
    public List<string> Tags;

    [HideInInspector]
    public int Index;
    
    /// <summary>
    /// Set only by the SetAtom overloads, SetAtomTypeOnInit and InitAsFailedFinisher, and read
    /// through GetAtomType and the Is* checks.
    /// </summary>
    private AtomType Type;

    public string ID;
    /// <summary>
    /// An empty ID means the atom has no predicate; HasPredicate tests only the length.
    /// </summary>
    public string OwnedPredicateID = string.Empty;

    /// <summary>
    /// These three flags are derived only by the row overload of SetAtom.
    /// </summary>
    public bool HasSingle;
    public bool Plural;
    public bool HasPlural;

    /// <summary>
    /// Copies the row, then derives the plural flags and fills the empty texts. The order matters:
    /// the flags read the raw texts before the fallbacks overwrite them.
    /// </summary>
    public void SetAtom(string id, AtomsListRow atomsListRow)
    {
		gameObject.name = id;
		ID = id;
		OwnedPredicateID = atomsListRow._OwnedPredicateID;
		
		Text = atomsListRow._Text;
		TextPlural = atomsListRow._TextPlural;
		SubstanceGroup = atomsListRow._SubstanceGroup;
		FlavourGroup = atomsListRow._FlavourGroup;
		GiveToCloud = atomsListRow._GiveToCloud;
		FinisherScore = atomsListRow._FinisherValue;
		FinisherAlternative = atomsListRow._FinisherAlternative;
		
		Count = atomsListRow._Count;
		
		// Trimmed so that a restriction made only of whitespace counts as none in
		// IsSceneRestricted and IsGentelmanRestricted.
		SceneRestricted = atomsListRow._SceneRestricted.Trim();
		GentelmanRestricted = atomsListRow._GentlemanRestricted.Trim();
		
		Tags = atomsListRow._Tags;
		
		// Example: Text "" and TextPlural "boots" give Plural true, HasSingle false and HasPlural
		// true, and Text becomes "boots". Text "hat" with an empty TextPlural gives HasPlural
		// false, and TextPlural becomes "hat".
		Plural = Text.Length == 0;
		HasSingle = Text.Length > 0;
		HasPlural = TextPlural.Length > 0;
		
		if ( Plural )
		{
			Text = TextPlural;
		}
		if ( TextPlural.Length == 0 )
		{
			TextPlural = Text;
		}
        ComboDesc = atomsListRow._ComboDesc;
        if (ComboDesc.Length == 0)
        {
            ComboDesc = Text;
        }
		
		// The type must be set before IsEndingAtom is checked below.
		Type = StringToAtomType(atomsListRow._Type);
		
		// A finisher or comeback without an explicit alternative uses its plural text if the row
		// had one, and its Text otherwise.
		if ( IsEndingAtom() )
		{
			if ( FinisherAlternative.Length == 0 )
			{
				if ( HasPlural )
				{
					FinisherAlternative = TextPlural;
				}
				else
				{
					FinisherAlternative = Text;
				}
			}
		}
		
		// ComboDesc can still be empty here only when both texts were empty, so the finisher
		// alternative is the last fallback.
		if ( ComboDesc.Length == 0 )
		{
			ComboDesc = TextPlural;
		}
		if ( ComboDesc.Length == 0 )
		{
			ComboDesc = FinisherAlternative;
		}
    }
    
    /// <summary>
    /// Fills fewer fields than the row overload: the plural flags, ComboDesc, Tags and the object
    /// name are not set. The alternative text is defaulted only for FINISHER and always comes from
    /// Text.
    /// </summary>
    public void SetAtom(JSONObject json)
    {
		ID = json.GetField("ID").str;
		OwnedPredicateID = json.GetField("OwnedPredicateID").str;
		Text = json.GetField("Text").str;
		TextPlural = json.GetField("TextPlural").str;
		SubstanceGroup = json.GetField("SubstanceGroup").str;
		FlavourGroup = json.GetField("FlavourGroup").str;
		GiveToCloud = json.GetField("GiveToCloud").b;
		FinisherScore = json.GetField("FinisherValue").i;
		FinisherAlternative = json.GetField("FinisherAlternative").str;
		// The JSON integer is cast down to int.
		Count = (int)json.GetField("Count").i;
		Type = StringToAtomType(json.GetField("Type").str);
		SceneRestricted = json.GetField("SceneRestricted").str.Trim();
		GentelmanRestricted = json.GetField("GentlemanRestricted").str.Trim();
		
		if ( IsFinisher() )
		{
			if ( FinisherAlternative.Length == 0 )
			{
				FinisherAlternative = Text;
			}
		}
    }
    
    /// <summary>
    /// Sets the type and fills the empty plural text and plural clip slots from their singular
    /// counterparts. A null TextPlural does not equal string.Empty and is left as it is.
    /// </summary>
    public void SetAtomTypeOnInit(AtomType type)
    {
		Type = type;
		if ( TextPlural == string.Empty )
		{
			TextPlural = Text;
		}
		if ( ClipsPlurals[0] == null )
		{
			ClipsPlurals[0] = Clips[0];
		}
		if ( ClipsPlurals[1] == null )
		{
			ClipsPlurals[1] = Clips[1];
		}
	}
	
	/// <summary>
	/// Makes the atom a finisher with a score of 0 and singular forms only. ClipsPlurals then
	/// refers to the same array as Clips.
	/// </summary>
	public void InitAsFailedFinisher()
	{
		Type = AtomType.FINISHER;
		FinisherScore = 0;
		TextPlural = Text;
		ClipsPlurals = Clips;
	}
    
    public AtomType GetAtomType()
    {
        return Type;
    }
	
	public bool IsObject()
	{
		return Type == AtomType.OBJECT;
	}

    public bool IsVerbphrase()
    {
        return Type == AtomType.VERBPHRASE;
    }
    
    public bool IsANDConnector()
    {
        return Type == AtomType.AND_CONNECTOR;
    }
    
    public bool IsBECAUSEConnector()
    {
        return Type == AtomType.BECAUSE_CONNECTOR;
    }
	
	public bool IsBUTConnector()
    {
        return Type == AtomType.BUT_CONNECTOR;
    }
	
	/// <summary>
	/// True for any of the three connector types.
	/// </summary>
	public bool IsConnector()
	{
		return IsANDConnector() || IsBECAUSEConnector() || IsBUTConnector();
	}
	
	public bool IsPredicate()
	{
		return Type == AtomType.PREDICATE;
	}
	
	public bool IsFinisher()
	{
		return Type == AtomType.FINISHER;
	}
	
	public bool IsComeback()
	{
		return Type == AtomType.COMEBACK;
	}
	
	public bool IsEndingAtom()
	{
		return Type == AtomType.FINISHER || Type == AtomType.COMEBACK;
	}
	
	/// <summary>
	/// Static form of IsEndingAtom, for callers that have only an AtomType.
	/// </summary>
	public static bool TypeIsEndingAtom(AtomType type)
	{
		return type == AtomType.FINISHER || type == AtomType.COMEBACK;
	}
	
	public bool IsFail()
	{
		return Type == AtomType.FAIL;
	}
    
    public bool HasPredicate()
    {
        return OwnedPredicateID.Length > 0;
    }
    
    public bool IsContinuation()
    {
        return Type == AtomType.CONTINUATION;
    }
    
    /// <summary>
    /// False when the alternative was defaulted to Text. It is also false when it was defaulted to
    /// a TextPlural that Text had already taken over, as with "boots".
    /// </summary>
    public bool HasAlternative()
    {
        return (IsFinisher() || IsComeback()) && Text != FinisherAlternative;
    }
    
    public bool IsSceneRestricted()
    {
		return SceneRestricted.Length > 0;
    }
    
    public bool IsGentelmanRestricted()
    {
		return GentelmanRestricted.Length > 0;
    }
    
    /// <summary>
    /// Exact, case-sensitive comparison. A null or unknown name matches no branch, so an error is
    /// logged and the atom becomes FAIL.
    /// </summary>
    public AtomType StringToAtomType(string type)
    {
        if ( type == "OBJECT" )
        {
            return AtomType.OBJECT;
        }
        else if ( type == "VERBPHRASE" )
        {
            return AtomType.VERBPHRASE;
        }
        else if ( type == "PREDICATE" )
        {
            return AtomType.PREDICATE;
        }
        else if ( type == "AND_CONNECTOR" )
        {
            return AtomType.AND_CONNECTOR;
        }
        else if ( type == "BECAUSE_CONNECTOR" )
        {
            return AtomType.BECAUSE_CONNECTOR;
        }
        else if ( type == "BUT_CONNECTOR" )
        {
            return AtomType.BUT_CONNECTOR;
        }
        else if ( type == "CONTINUATION" )
        {
            return AtomType.CONTINUATION;
        }
        else if ( type == "FINISHER" )
        {
            return AtomType.FINISHER;
        }
        else if ( type == "COMEBACK" )
        {
            return AtomType.COMEBACK;
        }
        else if ( type == "FAIL" )
        {
            return AtomType.FAIL;
        }
        Debug.LogError("Unknown Atom Type: " + type);
        return AtomType.FAIL;
    }
    
    /// <summary>
    /// Expects names with the "_COMEBACK" suffix; an unknown name is logged and treated as WEAK.
    /// </summary>
    public static ComebackStrengthType StringToComebackStrengthType(string type)
    {
        if ( type == "WEAK_COMEBACK" )
        {
            return ComebackStrengthType.WEAK;
        }
        else if ( type == "MEDIOCRE_COMEBACK" )
        {
            return ComebackStrengthType.MEDIOCRE;
        }
        else if ( type == "STRONG_COMEBACK" )
        {
            return ComebackStrengthType.STRONG;
        }
        Debug.LogError("Unknown Comeback Strength Type: " + type);
        return ComebackStrengthType.WEAK;
    }
    
    /// <summary>
    /// Inverse of StringToComebackStrengthType: 0, 1 and 2 give the WEAK, MEDIOCRE and STRONG
    /// names. Any other index is logged and gives an empty string.
    /// </summary>
    public static string IntToComebackStrengthName(int strengthIndex)
    {
        if ( strengthIndex == ((int)ComebackStrengthType.WEAK) )
        {
            return "WEAK_COMEBACK";
        }
        else if ( strengthIndex == ((int)ComebackStrengthType.MEDIOCRE) )
        {
            return "MEDIOCRE_COMEBACK";
        }
        else if ( strengthIndex == ((int)ComebackStrengthType.STRONG) )
        {
            return "STRONG_COMEBACK";
        }
        Debug.LogError("Unknown Comeback Strength Type: " + strengthIndex);
        return string.Empty;
    }
}
