// Replacement for NGUI's UIFilledSprite: a sprite drawn partly filled; only its sprite data is kept.
public class UIFilledSprite : UISprite
{
}
