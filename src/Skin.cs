/// <summary>
/// An item that, when used, becomes the current skin of its kind in the scene's Skins.
/// </summary>
public class Skin : Item
{
    public bool isOwned { get { return IsOwned(); } }
}
