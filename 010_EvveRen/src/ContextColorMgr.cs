/*
 * Gives each context name a lasting color through one shared instance. The constructor registers
 * four names first, so they take the first four palette entries in order. Later new names take the
 * remaining palette slot, then random colors, and each name keeps its first color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvveRen
{
    public sealed class ContextColorMgr
    {
        private static readonly ContextColorMgr instance = new ContextColorMgr();
        private Dictionary<string, Color> colorMapping;
        private Color[] contextColors = new Color[]{Color.Blue, Color.Green, Color.Orange, Color.Yellow, Color.Red};
        // One generator for all names: generators made in quick succession share their clock seed.
        private Random rnd = new Random();

        /// <summary>
        /// Call order sets colors: Quantity gets Blue, ResponseRange Green, FreeText Orange and
        /// Quality Yellow.
        /// </summary>
        private ContextColorMgr()
        {
            colorMapping = new Dictionary<string, Color>();
            Map("Quantity");
            Map("ResponseRange");
            Map("FreeText");
            Map("Quality");
        }

        public static ContextColorMgr Instance
        {
            get
            {
                return instance;
            }
        }

        public Color Map(string context)
        {
            if (colorMapping.ContainsKey(context))
            {
                return colorMapping[context];
            }
            else
            {
                // The count doubles as the palette index: with the four preset names, the next new
                // name gets index 4, Red, and the sixth name overflows to random.
                if (colorMapping.Count + 1 > contextColors.Length)
                {
                    // The upper bound is exclusive, so each channel ranges from 0 to 254.
                    int first = rnd.Next(0, 255);
                    int second = rnd.Next(0, 255);
                    int third = rnd.Next(0, 255);
                    colorMapping.Add(context, Color.FromArgb(first,second, third));
                }
                else
                {
                    colorMapping.Add(context, contextColors[colorMapping.Count]);
                }
                return colorMapping[context];
            }
        }
    }
}
