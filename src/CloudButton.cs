/// <summary>
/// An AtomButton set apart by type for the cloud; it adds nothing.
/// </summary>
public class CloudButton : AtomButton
{
}
