/// <summary>
/// Lazily created singleton: CreateSingleton makes Instance only when still null.
/// </summary>
public class NGAtomManager
{
	public static NGAtomManager Instance;

	public static void CreateSingleton()
	{
		if (Instance == null)
		{
			Instance = new NGAtomManager();
		}
	}
}
