// Stand-in for NGUI's UISprite: shows the atlas sprite named spriteName (no atlas art here).
public class UISprite : UIWidget
{
    public string spriteName;
}
