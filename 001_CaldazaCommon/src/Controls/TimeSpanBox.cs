/*
 * A WinForms control for editing a TimeSpan as four digit fields (days, hours, minutes and
 * seconds) kept in the number array and drawn by OnPaint, not by child controls. Key, wheel and
 * mouse handlers move activeBox and change number in place. After each edit they call CheckMinMax
 * to pull the value back inside Min and Max, repaint, then call OnValueChanged, which compares
 * against oldValue so ValueChanged fires only on a real change. OnPaint lays out the field
 * rectangles from the font on every paint, and mouse hit-testing reads the widths saved by the
 * latest paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace Caldaza.Common.Controls
{
    public class TimeSpanBox : UserControl
    {
        /// <summary>
        /// 0 means no field is selected; 1 to 4 select days, hours, minutes or seconds, which are
        /// number[activeBox - 1].
        /// </summary>
        private int activeBox = 0;
        /// <summary>
        /// Width of a two-digit field, set by OnPaint; until the first paint it is 0, so mouse
        /// clicks select nothing.
        /// </summary>
        private float xSize;
        private float ySize;
        /// <summary>
        /// Width of the four-digit days field, also set only by OnPaint.
        /// </summary>
        private float xSizeDays;
        private float ySizeDays;
        /// <summary>
        /// rec holds the four field rectangles; brec holds the three 2-pixel-wide strips that
        /// follow the first three fields.
        /// </summary>
        private RectangleF[] rec;
        private RectangleF[] brec;
        /// <summary>
        /// Order is days, hours, minutes, seconds; Value is built from and split into these four
        /// entries.
        /// </summary>
        private int[] number;
        private bool _drawInfoLabel = false;
        public bool DrawInfoLabel
        {
            get
            {
                return _drawInfoLabel;
            }
            set
            {
                _drawInfoLabel = value;
                // The height depends on whether the hint line is drawn under the fields, so it is
                // recomputed.
                CalculateBoxSize();
            }
        }

        private Font _labelFont;
        public Font LabelFont
        {
            get
            {
                return _labelFont;
            }
            set
            {
                _labelFont = value;
                CalculateBoxSize();
                Invalidate();
            }

        }

        /// <summary>
        /// Declared with new, so only assignments made through a TimeSpanBox reference run
        /// CalculateBoxSize; assigning through a Control reference reaches base.Font directly.
        /// </summary>
        public new Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                CalculateBoxSize();
                this.Invalidate();
            }
        }

        public TimeSpanBox()
        {
            rec = new RectangleF[4];
            brec = new RectangleF[3];
            number = new Int32[4];
            number[0] = 0;
            number[1] = 0;
            number[2] = 0;
            number[3] = 0;
            // base.Font is set directly here, and CalculateBoxSize runs once below after
            // InitializeComponent.
            base.Font = new Font("Arial", 10);
            _labelFont = new Font("Arial", 9);
            InitializeComponent();
            CalculateBoxSize();

        }

     
        /// <summary>
        /// Trims a field above its limit to its second character: hours 47 formats as "47" and
        /// becomes 7. Typed digits can leave such values (hours 05 followed by 9 gives 59), and
        /// OnPaint calls this before drawing.
        /// </summary>
        private void CheckNumbers()
        {
            if (number[1] > 23)
            { number[1] = Convert.ToInt32("0" + number[1].ToString("00").Substring(1, 1)); }
            if (number[2] > 59)
            { number[2] = Convert.ToInt32("0" + number[2].ToString("00").Substring(1, 1)); }
            if (number[3] > 59)
            { number[3] = Convert.ToInt32("0" + number[3].ToString("00").Substring(1, 1)); }
        }



        /// <summary>
        /// If Value falls outside Min or Max, all four fields are replaced by the bound's parts. No
        /// event is raised here, so callers follow it with OnValueChanged.
        /// </summary>
        private void CheckMinMax()
        {
            TimeSpan current = this.Value;
            if (_min > current)
            {
                number[0] = _min.Days;
                number[1] = _min.Hours;
                number[2] = _min.Minutes;
                number[3] = _min.Seconds;
            }
            if (_max < current)
            {
                number[0] = _max.Days;
                number[1] = _max.Hours;
                number[2] = _max.Minutes;
                number[3] = _max.Seconds;
            }
        }

        /// <summary>
        /// Days are drawn with four digits and the other fields with two. The active field is drawn
        /// in HighlightText so it stays readable over the Highlight fill that DrawRecs painted
        /// first.
        /// </summary>
        private void DrawNumbers(PaintEventArgs pea)
        {
            for (int n = 1; n <= 4; n++)
            {
                if (activeBox == n)
                {
                    if (n == 1)
                        pea.Graphics.DrawString(number[n - 1].ToString("0000"), this.Font, System.Drawing.SystemBrushes.HighlightText, rec[n - 1].Left, rec[n - 1].Top);
                    else
                        pea.Graphics.DrawString(number[n - 1].ToString("00"), this.Font, System.Drawing.SystemBrushes.HighlightText, rec[n - 1].Left, rec[n - 1].Top);
                }
                else
                {
                    if (n == 1)
                        pea.Graphics.DrawString(number[n - 1].ToString("0000"), this.Font, System.Drawing.SystemBrushes.WindowText, rec[n - 1].Left, rec[n - 1].Top);
                    else
                        pea.Graphics.DrawString(number[n - 1].ToString("00"), this.Font, System.Drawing.SystemBrushes.WindowText, rec[n - 1].Left, rec[n - 1].Top);
                }
            }

            // for draw format
            pea.Graphics.DrawString(".", this.Font, System.Drawing.SystemBrushes.WindowText, rec[0].Right - 3, rec[0].Top);
            // Separators sit 3 pixels left of each field's right edge, so they overlap the end of
            // that field's box.
            pea.Graphics.DrawString(":", this.Font, System.Drawing.SystemBrushes.WindowText, rec[1].Right - 3, rec[1].Top);
            pea.Graphics.DrawString(":", this.Font, System.Drawing.SystemBrushes.WindowText, rec[2].Right - 3, rec[2].Top);

            if (DrawInfoLabel)
            {
                // The hint text starts under the days field, one pixel above its bottom edge.
                pea.Graphics.DrawString("dddd.hh:mm:ss", LabelFont, Brushes.Silver, rec[0].Left, rec[0].Bottom - 1);
            }
      
        }

        /// <summary>
        /// Only the active field is filled; with activeBox 0, nothing is highlighted.
        /// </summary>
        private void DrawRecs(PaintEventArgs pea)
        {
            for (int n = 1; n <= 4; n++)
            {
                if (activeBox == n)
                {
                    pea.Graphics.FillRectangle(SystemBrushes.Highlight, rec[n - 1]);
                }
            }
        }

        /// <summary>
        /// Increments with carry. Seconds at 59 become 0 and add one to minutes, and so on up to
        /// days, which stop at 9999. For example, 9999.23:59:59 plus one second cascades each lower
        /// field to 0 and leaves 9999.00:00:00. A box of 0 changes nothing.
        /// </summary>
        private void AddOneToBox(int box)
        {
            if (box == 1)
            {
                if (number[box - 1] < 9999)
                {
                    number[box - 1]++;
                    this.Refresh();
                }
            }
            else if (box == 2)
            {
                if (number[box - 1] < 23)
                {
                    number[box - 1]++;
                }
                else
                {
                    number[box - 1] = 0;
                    AddOneToBox(box - 1);
                }
                this.Refresh();
            }
            else if (box == 3)
            {
                if (number[box - 1] < 59)
                {
                    number[box - 1]++;
                }
                else
                {
                    number[box - 1] = 0;
                    AddOneToBox(box - 1);
                }
                this.Refresh();
            }
            else if (box == 4)
            {
                if (number[box - 1] < 59)
                {
                    number[box - 1]++;
                }
                else
                {
                    number[box - 1] = 0;
                    AddOneToBox(box - 1);
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Mirrors AddOneToBox: underflow sets hours to 23, or minutes or seconds to 59, and
        /// borrows one from the box to the left. Days stop at 0, and so does a field with only
        /// zeros to its left.
        /// </summary>
        private void SubOneFromBox(int box)
        {
            if (box == 1)
            {
                if (number[box - 1] > 0)
                {
                    number[box - 1]--;
                    this.Refresh();
                }
            }
            else if (box == 2)
            {
                if (number[box - 1] > 0)
                {
                    number[box - 1]--;
                }
                else if (number[0] > 0)
                {
                    number[box - 1] = 23;
                    SubOneFromBox(box - 1);
                }
                this.Refresh();
            }
            else if (box == 3)
            {
                if (number[box - 1] > 0)
                {
                    number[box - 1]--;
                }
                else if (number[0] + number[1] > 0)
                {
                    number[box - 1] = 59;
                    SubOneFromBox(box - 1);
                }
                this.Refresh();
            }
            else if (box == 4)
            {
                if (number[box - 1] > 0)
                {
                    number[box - 1]--;
                }
                else if (number[0] + number[1] + number[2] > 0)
                {
                    // Example: 0.01:00:00 minus one second sets seconds to 59, then minutes to 59,
                    // then hours from 1 to 0, giving 0.00:59:59.
                    number[box - 1] = 59;
                    SubOneFromBox(box - 1);
                }
                this.Refresh();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus always starts on the days field.
            this.activeBox = 1;
            this.Refresh();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Clearing the selection also makes OnKeyDown ignore digits, and makes arrow and wheel
            // steps call Add/SubOneFromBox with box 0, which changes nothing.
            this.activeBox = 0;
            this.Refresh();
        }

        /// <summary>
        /// Arrows are handled on key release, so each press and release gives one step. Left and
        /// Right wrap between fields 1 and 4. From activeBox 0, Right selects field 1 and Left does
        /// nothing.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyValue == Convert.ToInt32(System.Windows.Forms.Keys.Left))
            {
                if (activeBox > 1)
                {
                    this.activeBox--;
                    this.Refresh();
                }
                else if (activeBox == 1)
                {
                    this.activeBox = 4;
                    this.Refresh();
                }
            }
            else if (e.KeyValue == Convert.ToInt32(System.Windows.Forms.Keys.Right))
            {
                if (activeBox < 4)
                {
                    this.activeBox++;
                    this.Refresh();
                }
                else if (activeBox == 4)
                {
                    this.activeBox = 1;
                    this.Refresh();
                }
            }
            else if (e.KeyValue == Convert.ToInt32(System.Windows.Forms.Keys.Up))
            {
                AddOneToBox(this.activeBox);
                CheckMinMax();
                this.Refresh();
                OnValueChanged();
            }
            else if (e.KeyValue == Convert.ToInt32(System.Windows.Forms.Keys.Down))
            {
                SubOneFromBox(this.activeBox);
                CheckMinMax();
                this.Refresh();
                OnValueChanged();
            }
        }

        /// <summary>
        /// Arrow keys would normally be taken as dialog navigation and move focus; returning true
        /// delivers them to the key events instead.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            base.IsInputKey(keyData);
            if (keyData == Keys.Up ||
                keyData == Keys.Down ||
                keyData == Keys.Left ||
                keyData == Keys.Right)
                return true;
            else
                return base.IsInputKey(keyData);
        }

        /// <summary>
        /// A digit shifts into the active field from the right. Days keep their last three digits,
        /// so 0123 then 4 becomes 1234. The other fields keep their last digit, so 05 then 9
        /// becomes 59. KeyData includes modifier flags, so Shift or Ctrl with a digit matches no
        /// branch.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (activeBox > 0)
            {
                Keys key = e.KeyData;
                if (Keys.D0 == key
                    || Keys.D1 == key
                    || Keys.D2 == key
                    || Keys.D3 == key
                    || Keys.D4 == key
                    || Keys.D5 == key
                    || Keys.D6 == key
                    || Keys.D7 == key
                    || Keys.D8 == key
                    || Keys.D9 == key)
                {
                    // key.ToString() for Keys.D7 is "D7", so the character at index 1 is the
                    // digit.
                    if (this.activeBox > 1)
                        number[activeBox - 1] = Convert.ToInt32(number[activeBox - 1].ToString("00").Substring(1, 1) + Convert.ToInt32(key.ToString().Substring(1, 1)).ToString());
                    else
                        number[activeBox - 1] = Convert.ToInt32(number[activeBox - 1].ToString("0000").Substring(1, 3) + Convert.ToInt32(key.ToString().Substring(1, 1)).ToString());
                    CheckMinMax();
                    this.Refresh();
                    OnValueChanged();
                }
                else if (Keys.NumPad0 == key ||
                    Keys.NumPad1 == key ||
                    Keys.NumPad2 == key ||
                    Keys.NumPad3 == key ||
                    Keys.NumPad4 == key ||
                    Keys.NumPad5 == key ||
                    Keys.NumPad6 == key ||
                    Keys.NumPad7 == key ||
                    Keys.NumPad8 == key ||
                    Keys.NumPad9 == key)
                {
                    // Keys.NumPad7 formats as "NumPad7", so the digit is at index 6.
                    if (this.activeBox > 1)
                        number[activeBox - 1] = Convert.ToInt32(number[activeBox - 1].ToString("00").Substring(1, 1) + Convert.ToInt32(key.ToString().Substring(6, 1)).ToString());
                    else
                        number[activeBox - 1] = Convert.ToInt32(number[activeBox - 1].ToString("0000").Substring(1, 3) + Convert.ToInt32(key.ToString().Substring(6, 1)).ToString());
                    CheckMinMax();
                    this.Refresh();
                    OnValueChanged();
                }
                else if (key == Keys.Delete)
                {
                    number[activeBox - 1] = 0;
                    CheckMinMax();
                    this.Refresh();
                    OnValueChanged();
                }
                else if (key == Keys.Back)
                {
                    // Backspace zeroes the field, then moves left, stopping at days.
                    number[activeBox - 1] = 0;
                    if (activeBox > 1)
                    {
                        activeBox--;
                    }
                    CheckMinMax();
                    this.Refresh();
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// Each wheel event steps once at most, however large Delta is; events below one notch
        /// (120) in either direction are ignored.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta >= 120)
            {
                AddOneToBox(this.activeBox);
                CheckMinMax();
                this.Refresh();
                OnValueChanged();
            }
            else if (e.Delta <= -120)
            {
                SubOneFromBox(this.activeBox);
                CheckMinMax();
                this.Refresh();
                OnValueChanged();
            }
        }

        /// <summary>
        /// Hit-testing uses only X, against offsets built from the widths saved by the last
        /// OnPaint. Clicks in the gaps, or past the seconds field, leave the selection unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);


            if (e.X > 2 && e.X < (2 + xSizeDays))
            {
                activeBox = 1;
                this.Refresh();
            }
            else if (e.X > 2 + xSizeDays + brec[0].Width && e.X < (2 + xSizeDays + xSize + brec[0].Width))
            {
                activeBox = 2;
                this.Refresh();
            }
            else if (e.X > 2 + xSizeDays + xSize + brec[0].Width + brec[1].Width && e.X < 2 + xSizeDays + xSize * (2) + brec[0].Width + brec[1].Width)
            {
                activeBox = 3;
                this.Refresh();
            }
            else if (e.X > 2 + xSizeDays + xSize * 2 + brec[0].Width + brec[1].Width + brec[2].Width && e.X < 2 + xSizeDays + xSize * (3) + brec[0].Width + brec[1].Width + brec[2].Width)
            {
                activeBox = 4;
                this.Refresh();
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TimeSpanPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "TimeSpanPicker";
            this.Size = new System.Drawing.Size(201, 30);
            this.SizeChanged += new System.EventHandler(this.TimeSpanPicker_SizeChanged);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sizes the control to fit one line of "00" text, plus the hint line when DrawInfoLabel is
        /// set. The width is that of the whole "0000.00:00:00" string. MinimumSize then stops the
        /// layout from making it narrower.
        /// </summary>
        private void CalculateBoxSize()
        {
            if (this.Font != null)
            {
                // CreateGraphics is needed because this runs outside painting; the Graphics is
                // disposed at the end.
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString("00", this.Font);

                SizeF labelSize = g.MeasureString("dddd:hh:mm:ss", _labelFont);
                                
                if (DrawInfoLabel)
                    this.Height = (int)System.Math.Ceiling(size.Height + labelSize.Height) + 1;
                else
                    this.Height = (int)System.Math.Ceiling(size.Height) + 2;

                size = g.MeasureString("0000.00:00:00", this.Font);

                this.Width = (int)System.Math.Ceiling(size.Width);
                this.MinimumSize = new Size(Width, 0);
                g.Dispose();
                g = null;
            }
        }

        /// <summary>
        /// The setter ignores the assigned size and only repaints, so through this type the size
        /// comes from CalculateBoxSize.
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Measures the font on each paint. It lays the fields side by side from x = 2 with 1 pixel
        /// between them. Then it trims overlong fields, paints the white background and gray
        /// border, and draws the highlight and digits on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            

            base.OnPaint(e);
            if (this.Font != null)
            {
                SizeF size = e.Graphics.MeasureString("00", this.Font);

                // Two pixels are subtracted from the measured width, since MeasureString includes
                // padding around the text.
                xSize = (float)(System.Math.Floor(size.Width - 2));
                ySize = (float)(System.Math.Round(size.Height - 2));

                SizeF sizeDays = e.Graphics.MeasureString("0000", this.Font);
                xSizeDays = (float)(System.Math.Floor(sizeDays.Width - 2));
            }
            else
            {
                xSize = (this.Width - 1) / 5;
                ySize = this.Height - 1 - 3;
            }
            rec[0] = new RectangleF(2, 2, xSizeDays, ySize);
            rec[1] = new RectangleF(rec[0].Right + 1, 2, xSize, ySize);
            rec[2] = new RectangleF(rec[1].Right + 1, 2, xSize, ySize);
            rec[3] = new RectangleF(rec[2].Right + 1, 2, xSize, ySize);

            brec[0] = new RectangleF((rec[0].X + rec[0].Width), 2, 2, ySize);
            brec[1] = new RectangleF((rec[1].X + rec[1].Width), 2, 2, ySize);
            brec[2] = new RectangleF((rec[2].X + rec[2].Width), 2, 2, ySize);

            // Trims in place before drawing, so the digits shown match number afterwards.
            CheckNumbers();

            e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, 0, 0, this.Width - 1, this.Height - 1);
            e.Graphics.DrawRectangle(System.Drawing.Pens.Gray, 0, 0, this.Width - 1, this.Height - 1);

            DrawRecs(e);
            DrawNumbers(e);
        }

        private void TimeSpanPicker_SizeChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// The default bounds span the whole TimeSpan range, so no clamping happens until Min or
        /// Max is set.
        /// </summary>
        private TimeSpan _min = TimeSpan.MinValue;
        public TimeSpan Min
        {
            get
            {
                return _min;
            }
            set
            {
                // Value is raised before _min is stored, so the clamp inside the Value setter
                // still uses the previous bounds.
                if (this.Value < value)
                {
                    this.Value = value;
                }
                _min = value;
            }
        }

        private TimeSpan _max = TimeSpan.MaxValue;
        public TimeSpan Max
        {
            get
            {
                return _max;
            }
            set
            {
                // Same order as Min: Value is lowered under the previous bounds, then _max is
                // stored.
                if (this.Value > value)
                {
                    this.Value = value;
                }
                _max = value;
            }
        }


        /// <summary>
        /// Getting the value rebuilds it from the four fields. Setting it clamps to Min and Max,
        /// splits the result into days, hours, minutes and seconds, and drops any milliseconds.
        /// Fields, event and repaint change only when the clamped value differs from the current
        /// one.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                return (this.IntArrayToTimeSpan());
            }

            set
            {
                TimeSpan clamped = value;
                if (value < this._min)
                {
                    clamped = this._min;
                }
                if (value > this._max)
                {
                    clamped = this._max;
                }
                if (Value != clamped)
                {
                    number[0] = clamped.Days;
                    number[1] = clamped.Hours;
                    number[2] = clamped.Minutes;
                    number[3] = clamped.Seconds;
                    this.OnValueChanged();
                    oldValue = Value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Last value reported through ValueChanged; OnValueChanged compares against it to skip
        /// duplicate events.
        /// </summary>
        private TimeSpan oldValue = new TimeSpan();

        private TimeSpan IntArrayToTimeSpan()
        {
            return new TimeSpan(number[0], number[1], number[2], number[3]);
        }

        public delegate void ValueChangedEventHandler(object sender);

        public event EventHandler ValueChanged;

        /// <summary>
        /// Safe to call after every edit: when an edit leaves the value unchanged, such as Up at
        /// 9999 days, no event fires.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (this.Value != oldValue)
            {
                if (ValueChanged != null) ValueChanged(this, new EventArgs());
                oldValue = this.Value;
            }
        }

        public string ReadableValue
        {
            get
            {
                return this.Value.ReadableValueDuration();
            }
        }

        public string ReadableValue2
        {
            get
            {
                return this.Value.ReadableValuePoint();
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
