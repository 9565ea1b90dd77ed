// Stand-in for the RVComponents package: only its namespace, which CameraController.cs imports.
namespace RVComponents
{
	public static class StandIn { }
}
