/*
 * An empty component; being present on an object is all it adds.
 */
using UnityEngine;

public class TestGrammarAtomsContainer : MonoBehaviour
{
}
