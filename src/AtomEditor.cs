/*
 * Exposes a left and a right panel object to the Inspector and keeps two private prefab
 * references. Its handlers receive either a clicked Atom with its button, or a start Atom, an end
 * Atom and an InputField.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AtomEditor : MonoBehaviour
{
    public GameObject LeftPanel;
    public GameObject RightPanel;
    
    private GameObject LeftPrefab;
    private GameObject RightPrefab;
	
	void Start()
	{
	}
    
    void Update()
    {
    }
    
    private void OnLeftClick(Atom clickedAtom, GameObject button)
    {
    }
    
    private void OnEndEdit(Atom startAtom, Atom endAtom, UnityEngine.UI.InputField field)
    {
    }
}
