/*
 * Small working replacement of the TextureScale helper script: resizes a texture in place by
 * bilinear filtering.
 */
using System;
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] source = tex.pixels, result = new Color[newWidth * newHeight];
        float stepX = newWidth > 1 ? (tex.width - 1f) / (newWidth - 1) : 0, stepY = newHeight > 1 ? (tex.height - 1f) / (newHeight - 1) : 0;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * stepY;
            int y0 = (int)fy, y1 = Math.Min(y0 + 1, tex.height - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * stepX;
                int x0 = (int)fx, x1 = Math.Min(x0 + 1, tex.width - 1);
                Color bottom = Lerp(source[y0 * tex.width + x0], source[y0 * tex.width + x1], fx - x0);
                Color top = Lerp(source[y1 * tex.width + x0], source[y1 * tex.width + x1], fx - x0);
                result[y * newWidth + x] = Lerp(bottom, top, fy - y0);
            }
        }
        tex.Resize(newWidth, newHeight, result);
    }

    static Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
}
