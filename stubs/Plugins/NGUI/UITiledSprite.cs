// Replacement for NGUI's UITiledSprite: a sprite drawn tiled; only its sprite data is kept.
public class UITiledSprite : UISprite
{
}
