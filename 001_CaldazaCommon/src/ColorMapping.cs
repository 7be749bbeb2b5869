/*
 * Holds the range and end colors that ColorMapper.MapValue interpolates between, plus an alpha
 * that defaults to opaque 255.
 */
using System.Drawing;

namespace Caldaza.Common
{
    public class ColorMapping
    {
      private decimal _min;
      public decimal Min
      {
        get { return _min; }
        set { _min = value; }
      }

      private decimal _max;
        public decimal Max
        {
            get { return _max; }
            set { _max = value; }
        }

      private Color _minColor;
        public Color MinColor
        {
            get { return _minColor; }
            set { _minColor = value; }
        }


        private Color _maxColor;
        public Color MaxColor
        {
            get { return _maxColor; }
            set { _maxColor = value; }
        }

        private int _alphaChannel = 255;
        public int AlphaChannel
        {
            get 
            {
                return _alphaChannel;
            }
                
            // Values above 255 are capped at 255, but lower values are kept, and a negative one
            // makes MapValue fall back to MinColor.
            set { _alphaChannel = System.Math.Min(value,255); }
        }
    }
}
