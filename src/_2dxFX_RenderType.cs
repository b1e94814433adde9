/// <summary>
/// Two render types: SpriteRenderer has value 0 and UGUI_Image has value 1.
/// </summary>
public enum _2dxFX_RenderType
{
    SpriteRenderer,
    UGUI_Image
};
