/*
 * Maps a decimal linearly onto a color between two end colors, one RGB channel at a time. The
 * short overload passes alpha 255, and the ColorMapping overload unpacks its fields; both call the
 * full method.
 */
using System.Linq;
using System.Drawing;

namespace Caldaza.Common
{
    
  /// <summary>
    /// Enables the mapping of values on a range of colors
    /// The current implementation supports 255 steps over one color channel
    /// </summary>
    public static class ColorMapper
    {
        #region static members

        private const int steps = 255;

        public static Color MapValue(decimal val, decimal min, decimal max, Color minColor, Color maxColor)
        {
            return MapValue(val, min, max, minColor, maxColor, steps);
        }

        public static Color MapValue(decimal val, decimal min, decimal max, Color minColor, Color maxColor,int alphaChannel)
        {
            if (max < min)
                throw new System.ArgumentException("The Min can't be greate than the Max");

            // Clamps the value into [min, max], so values outside the range give the end colors.
            decimal dVal = System.Math.Max(System.Math.Min(val, max), min);

            decimal dColorChannel_R = maxColor.R - minColor.R;
            decimal dColorChannel_G = maxColor.G - minColor.G;
            decimal dColorChannel_B = maxColor.B - minColor.B;

            decimal stepColor_R = dColorChannel_R / steps;
            decimal stepColor_G = dColorChannel_G / steps;
            decimal stepColor_B = dColorChannel_B / steps;

            decimal stepValueBase = (max - min) / steps;
            // Position of the value on a 0 to 255 scale. Equal min and max give 0, which yields
            // minColor. Example: min 0, max 10 and val 5 give about 127.5.
            decimal stepValue = stepValueBase == 0 ? 0 : (dVal - min) / stepValueBase;

            // Floors the scaled channel difference; for R running from 0 to 255 at position 127.5,
            // this gives 127.
            int newR = (int)(minColor.R + System.Math.Floor((double)(stepColor_R * stepValue)));
            int newG = (int)(minColor.G + System.Math.Floor((double)(stepColor_G * stepValue)));
            int newB = (int)(minColor.B + System.Math.Floor((double)(stepColor_B * stepValue)));



            Color colResult = minColor;
            // Color.FromArgb rejects components outside 0 to 255, such as a negative alpha; the
            // catch then leaves minColor as the result.
            try
            {
               colResult = Color.FromArgb(alphaChannel, newR, newG, newB);
              
            }
            catch (System.ArgumentException)
            {
            }
       
            return colResult;
        }


        public static Color MapValue(decimal value, ColorMapping cm)
        {
            return MapValue(value, cm.Min, cm.Max, cm.MinColor, cm.MaxColor,cm.AlphaChannel);
        }

        #endregion
    }


   
}
