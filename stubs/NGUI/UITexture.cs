// Stand-in for NGUI's UITexture: a widget showing one texture (mainTexture, shader).
using UnityEngine;

public class UITexture : UIBasicSprite
{
    public Shader shader;

    // 尺寸取贴图的大小
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            SetDimensions(mainTexture.width, mainTexture.height);
        }
        base.MakePixelPerfect();
    }
}
