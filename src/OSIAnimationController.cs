/// <summary>
/// Receives the name of a clip that played once and has ended.
/// </summary>
public interface OSIAnimationController
{
	void OnAnimationFinished(string animationName);
}
