using System.IO;
using UnityEngine;

/// <summary>
/// The editor's view of the mod's character, animated from the mod's skin.
/// </summary>
public class WorkshopAnimationFrame : MonoBehaviour
{
    public GentelmanAnimator GentelmanAnimator;

    public void Setup(WorkshopController.WorkshopMod mod)
    {
        var baseRow = GentelmenListManager.GetGentelmanDesc(mod._CharacterData._BaseGentelmanID);
        string skin = Path.Combine(mod._InternalData.ModDirectoryPath, WorkshopController.SkinFileName);
        // A mod without a skin file yet (a new one) shows its base fighter's skin.
        if (!File.Exists(skin))
        {
            skin = baseRow._Spritesheet;
        }
        GentelmanAnimator.Setup(new GentelmanSpritesheet(skin, baseRow._SpritesheetOffsetX, baseRow._SpritesheetOffsetY));
        GentelmanAnimator.Refresh();
    }
}
