/// <summary>
/// The grammar test scene's controller; CanvasController keeps its test container only here.
/// </summary>
public class TestGrammarController : GameBaseController
{
}
