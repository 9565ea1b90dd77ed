/// <summary>
/// Adds no members, so it behaves exactly as AtomButton does.
/// </summary>
public class HandButton : AtomButton
{
}
