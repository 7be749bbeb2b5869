/*
 * Paints soft highlight, glass and glow effects onto a Graphics the caller supplies, building each
 * effect from layered semi-transparent strokes or gradient fills whose brushes and pens are
 * created and disposed within the call. The methods share no state. RoundRect builds a rounded
 * outline path that can be passed to DrawHighLightedBackground, and the caller owns and must
 * dispose the path it returns.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Caldaza.Common.Graphic
{
    public class GraphicEffect
    {
        public static void DrawSmoothBackGround(System.Drawing.Graphics g, RectangleF rect, 
            System.Drawing.Color baseColor, float transparencyOffset, float smoothness, float heightCor, float widthCor)
        {
            // Shrinks rect by widthCor and heightCor, split evenly between opposite sides so the
            // glow stays centered; a 100×40 rect with both corrections 10 gives a 90×30 core.
            RectangleF rf = new RectangleF(rect.X + widthCor / 2, rect.Y + heightCor / 2, rect.Width - widthCor, rect.Height - heightCor);
            float x = rf.Left - (smoothness / 2);
            float y = rf.Height / 2 + rf.Top;
            float L = rf.Width + smoothness;
            // smoothness is a divisor, so zero gives an infinite or undefined alpha; with offset 0
            // and smoothness 10, delta is 25.5 and each stroke uses alpha 30.
            float delta = (255 - transparencyOffset) / smoothness;
            float width = rf.Height + 2 * smoothness;
            // Runs floor(smoothness)+1 strokes, each 2 units narrower and 1 unit shorter at each
            // end; with a 30-high core and smoothness 10 the pen width goes from 50 down to 30,
            // and since every stroke shares one alpha, the overlap makes the middle most opaque.
            for (int i = 0; i <= smoothness; i++)
            {
                // FromArgb throws if the alpha leaves 0–255, so (255 - transparencyOffset) /
                // smoothness must stay at or below 212.5; smoothness 1 with offset 0 gives 306.
                using (Brush b = new SolidBrush(System.Drawing.Color.FromArgb((int)(delta * 1.2), baseColor)))
                {
                    using (Pen p = new Pen(b, width - 2 * i))
                    {
                        p.EndCap = LineCap.Round;
                        p.StartCap = LineCap.Round;
                        g.DrawLine(p, x + i, y, x + L - i, y);
                    }
                }
            }
        }
        public static void DrawHighLightedBackground(Graphics g, GraphicsPath gp, Color centerColor, Color surroundingColor)
        {
            // The boundary comes from PathPoints, and a one-element SurroundColors applies
            // surroundingColor to every boundary point, so the fill blends from the path's center
            // point out to that color at the edge.
            using (PathGradientBrush pgb = new PathGradientBrush(gp.PathPoints))
            {
                Color[] surroundColors = { surroundingColor };
                pgb.CenterColor = centerColor;
                pgb.SurroundColors = surroundColors;
                g.FillPath(pgb, gp);
            }
        }
        public static void DrawGlassRectangle(Graphics g, RectangleF rect,
            Color glassColor, int coloringStrength, float topQuantil, bool border)
        {
            if (rect.IsEmpty) return;

            RectangleF rf = new RectangleF();
            rf.X = rect.X;
            rf.Y = rect.Y;
            rf.Width = rect.Width;
            // topQuantil is the fraction of the height the reflection band covers; with height 40
            // and 0.5, rf is 20 high, and rf2, 21 high, only sizes the gradient so the band lies
            // inside it.
            rf.Height = rect.Height * topQuantil;

            RectangleF rf2 = new RectangleF();
            rf2.X = rect.X;
            rf2.Y = rect.Y;
            rf2.Width = rect.Width;
            rf2.Height = rect.Height * topQuantil + 1;

            // At 270 degrees the gradient runs upward, from 60-alpha white at the band's bottom to
            // opaque white at its top, and SetSigmaBellShape(1) reshapes the blend as a bell curve
            // peaking at that top end.
            using (LinearGradientBrush linearReflection = new LinearGradientBrush(rf2, 
                Color.FromArgb(60, Color.White), Color.FromArgb(255, Color.White), 270))
            {
                using (Pen p = new Pen(glassColor))
                {
                    linearReflection.SetSigmaBellShape(1);

                    //We first draw a distinct background.
                    using (Brush background = new SolidBrush(
                        Color.FromArgb(coloringStrength, glassColor)))
                    {
                        // coloringStrength is the tint's alpha and must be 0–255.
                        g.FillRectangle(background, rect);
                    }
                    //We then draw the glassy reflection:
                    g.FillRectangle(linearReflection, rf);
                    // Only the top and bottom edges are drawn, using glassColor.
                    if (border)
                    {
                        g.DrawLine(p, rect.Left, rect.Top, rect.Right, rect.Top);
                        g.DrawLine(p, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                    }
                }
            }
        }
        public static void DrawEllipticGlow(Graphics g, RectangleF rect,
            Color glowColor, Color glowCenterColor, float centerWeight)
        {
            using (GraphicsPath gp = new GraphicsPath())
            {
                using (GraphicsPath gpCenter = new GraphicsPath())
                {
                    // The ellipse is twice the rect's height, so filling only rect shows its upper
                    // half and the glow fades outward from the middle of rect's bottom edge.
                    RectangleF ellipticGlow = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height * 2.0f);
                    gp.AddEllipse(ellipticGlow);

                    // The inner ellipse keeps the full width and the same vertical center, with
                    // its height scaled by centerWeight: a 50-high rect and weight 0.5 give a
                    // 100-high outer ellipse and a 50-high inner one spanning top+25 to top+75.
                    float width = ellipticGlow.Height * centerWeight;
                    RectangleF ellipticGlowCenter = new RectangleF(ellipticGlow.Left, ellipticGlow.Top + ((ellipticGlow.Height - width) / 2), ellipticGlow.Width, width);
                    gpCenter.AddEllipse(ellipticGlowCenter);

                    using (PathGradientBrush pgbCenter = new PathGradientBrush(gp.PathPoints))
                    {
                        Color[] surroundColor = { Color.Transparent };

                        pgbCenter.CenterColor = Color.FromArgb(255, glowColor);
                        pgbCenter.SurroundColors = surroundColor;
                        // Clamp keeps the gradient from tiling outside its path, and the second
                        // fill layers glowCenterColor over this one.
                        pgbCenter.WrapMode = WrapMode.Clamp;
                        g.FillRectangle(pgbCenter, rect);

                        using (PathGradientBrush pgb = new PathGradientBrush(gpCenter.PathPoints))
                        {
                            pgb.CenterColor = glowCenterColor;
                            pgb.SurroundColors = surroundColor;
                            pgb.WrapMode = WrapMode.Clamp;

                            g.FillRectangle(pgb, rect);
                        }
                    }
                }
            }
        }
        public static GraphicsPath RoundRect(float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();

            // Radius 0 or less yields a plain rectangle; otherwise the outline runs clockwise from
            // the top edge using corner squares 2*radius wide, each AddArc joined to the previous
            // end by a line, so 0,0,100,50 with radius 10 puts the top-right arc in the square
            // from x 80 to 100.
            if (radius > 0)
            {
                gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);
                gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);

                gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
                gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);

                gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
                gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);

                gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
                gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
                // CloseFigure adds the final segment back to the top edge's start.
                gp.CloseFigure();
            }
            else
            {
                gp.AddRectangle(new RectangleF(X, Y, width, height));
            }

            return gp;
        }
        public static GraphicsPath RoundRect(RectangleF rect, float radius)
        {
            return RoundRect(rect.X, rect.Y, rect.Width, rect.Height, radius);
        }
    }
}
