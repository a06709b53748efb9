/// <summary>
/// Build indices of the scenes: index 0 is the loading scene, which loads the game scene.
/// </summary>
public enum Scenes
{
    PUZZLE00 = 1
}
