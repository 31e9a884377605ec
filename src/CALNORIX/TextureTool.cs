/*
 * Builds new textures by sampling a source with GetPixelBilinear. CutTexture makes pixels outside
 * a circle transparent, and ScaleTexture resamples the source to a new size. Both set pixels one
 * at a time and call Apply once at the end.
 */
using UnityEngine;
namespace CALNORIX
{
    public class TextureTool
    {

        /// <summary>
        /// 图片头像用的切圆，如果要切方，设置参数radius=2；
        /// source：传入的图片，radius：半径
        /// </summary>
        public static Texture2D CutTexture(Texture2D source, float radius = 0.5f)
        {
            Texture2D targetTexture = new Texture2D(source.width, source.height, source.format, false);
            float increX = 1f / targetTexture.width; //x方向坐标增量  
            float increY = 1f / targetTexture.height; //y方向坐标增量  
            float radiusSquared = radius * radius;
            for (int i = 0; i < targetTexture.height; i++)
            {
                for (int j = 0; j < targetTexture.width; j++)
                {
                    // Samples at the texel centre (j+0.5)/width, so each pixel keeps its own colour.
                    float x = (increX * (j + 0.5f)); //点(j,i)对应的图片坐标（x,y）  
                    float y = (increY * (i + 0.5f));
                    Color color = source.GetPixelBilinear(x, y);

                    //透明度为0  
                    if (((x - 0.5f) * (x - 0.5f) + (y - 0.5f) * (y - 0.5f)) > radiusSquared)
                    {
                        // Distance is measured in UV space from the centre (0.5, 0.5). With radius
                        // 0.5 on a 100x100 texture, the corner pixel samples (0.005, 0.005), which
                        // gives 0.49 > 0.25, so it turns clear. A radius of 2 gives 4, which is
                        // above the largest possible 0.5, so no pixel is cut. On a non-square
                        // texture the kept area is an ellipse in pixels.
                        color.a = 0;
                    }
                    targetTexture.SetPixel(j, i, color);
                }
            }
            targetTexture.Apply();
            return targetTexture;
        }



        public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
        {
            Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false); //为创建的Texture2d对象分配内存  
            for (int i = 0; i < result.height; i++)
            {
                for (int j = 0; j < result.width; j++)
                {
                    //getpixelBilinear()的作用是双线性插值  
                    Color color = source.GetPixelBilinear((float)j / result.width, (float)i / result.height);
                    // Samples at j/width rather than at the texel centre, so a target width of 4
                    // gives u values of 0, 0.25, 0.5 and 0.75, and u never reaches 1.
                    result.SetPixel(j, i, color);   //设置特定像素的颜色  
                }
            }
            result.Apply();     //计算mipmap(如果应用)和将无论SetPixels的改变应用到GPU.  
            return result;
        }

    }
}
