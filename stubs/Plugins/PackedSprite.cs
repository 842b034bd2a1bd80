// Stand-in for EZGUI's PackedSprite: an animated sprite whose animations are picked by index or name (see AutoSpriteBase).
public class PackedSprite : AutoSpriteBase
{
}
