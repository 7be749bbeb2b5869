using System;
using System.Windows.Forms;
using System.Drawing;

namespace TimeSpanPicker
{
	public class TimeSpanPicker : UserControl
	{
		/// <summary>
		/// 0 means no box is selected; 1 to 4 select days, hours, minutes and seconds, stored at
		/// number[activeBox-1].
		/// </summary>
		private int activeBox=0;
		private float xSize;
		private float ySize;
		private float xSizeDays;
		private float ySizeDays;

		private RectangleF[] rec = new RectangleF[4];	// Rectangle for each of the 4 numeric parts
		/// <summary>
		/// Used for mouse hit-testing in OnMouseDown.
		/// </summary>
		private RectangleF[] brec = new RectangleF[3];	// Rectangle for the borders between
		private int[] number = new int[4];
		private bool _drawInfoLabel = false;				// Specifies if the information label should be shown.
		private Font _labelFont = new Font("Arial",9);	// Specifies the font of the information label (dhms)

		public bool DrawInfoLabel
		{
			get { return _drawInfoLabel; }
			set 
			{ 
				_drawInfoLabel = value;
				// The height depends on the label, and when it changes SizeChanged repaints.
				CalculateBoxSize();
			}
		}

		public Font LabelFont 
		{
			get { return _labelFont; }
			set 
			{ 
				_labelFont = value;
				CalculateBoxSize();
				Invalidate();
			}
		}



		public new Font Font 
		{
			get { return base.Font; }
			set 
			{ 
				base.Font = value;
				CalculateBoxSize();
				Invalidate();
			}
		}
		/// <summary>
		/// Initiate the control.
		/// </summary>
		public TimeSpanPicker()
		{
			// default the numbers.
			number[0] = 0;
			number[1] = 0;
			number[2] = 0;
			number[3] = 0;

			// Setup the picker
			base.Font = new Font("Arial", 10);
			_labelFont = new Font("Arial", 9);
			InitializeComponent();
			CalculateBoxSize();
		}


		#region Private methods
		/// <summary>
		/// Check if some of the timepart is to large.
		/// If so set it to the last part of the number.
		/// </summary>
		private void CheckNumbers()
		{
			if (!(number[1]<=23))
			{
				// Keeps only the last digit when a part passes its limit. Typing 7 then 5 into
				// minutes stores 75, and this trims it to 5. It runs on every paint, so a typed
				// part holds both raw digits until the next repaint.
				number[1] = Convert.ToInt32("0" + number[1].ToString("00").Substring(1,1));
			}
			if (!(number[2]<=59))
			{
				number[2] = Convert.ToInt32("0" + number[2].ToString("00").Substring(1,1));
			}
			if (!(number[3]<=59))
			{
				number[3] = Convert.ToInt32("0" + number[3].ToString("00").Substring(1,1));
			}
		}	

		/// <summary>
		/// Check if the value is out of bounds at all time.
		/// </summary>
		private void CheckMinMax()
		{
			// Replaces all four parts with the limit, not just the stepped one. With Min at
			// 1.00:00:00, stepping hours down borrows to 0.23:00:00, and this sets it back to
			// 1.00:00:00.
			TimeSpan tvalue = Value;
			if (_min > tvalue)
			{
				number[0] = _min.Days;
				number[1] = _min.Hours;
				number[2] = _min.Minutes;
				number[3] = _min.Seconds;
			}

			if (_max < tvalue)
			{
				number[0] = _max.Days;
				number[1] = _max.Hours;
				number[2] = _max.Minutes;
				number[3] = _max.Seconds;
			}
		}


		private void DrawNumbers(PaintEventArgs pea)
		{
			for(int i=1; i<=4; i++)
			{
				if (activeBox==i)
				{
					// Days draw as four digits, the other parts as two.
					if (i==1)
						pea.Graphics.DrawString(number[i-1].ToString("0000"), Font, SystemBrushes.HighlightText, rec[i-1].Left, rec[i-1].Top);
					else
						pea.Graphics.DrawString(number[i-1].ToString("00"), Font, SystemBrushes.HighlightText, rec[i-1].Left, rec[i-1].Top);
				}
				else
				{
					if (i==1)
						pea.Graphics.DrawString(number[i-1].ToString("0000"), Font, SystemBrushes.WindowText, rec[i-1].Left, rec[i-1].Top);
					else
						pea.Graphics.DrawString(number[i-1].ToString("00"), Font, SystemBrushes.WindowText, rec[i-1].Left, rec[i-1].Top);
				}
			}

			pea.Graphics.DrawString(".", Font, SystemBrushes.WindowText, rec[0].Right-3, rec[0].Top);
			pea.Graphics.DrawString(":", Font, SystemBrushes.WindowText, rec[1].Right-3, rec[1].Top);
			pea.Graphics.DrawString(":", Font, SystemBrushes.WindowText, rec[2].Right-3, rec[2].Top);

			if (DrawInfoLabel)
			{
				pea.Graphics.DrawString("dddd.hh:mm:ss", LabelFont, Brushes.Silver, rec[0].Left, rec[0].Bottom - 1); 
			}
		}

		/// <summary>
		/// Draw the rectangles around the numbers.
		/// </summary>
		/// <param name="pea">The PaintEventArgs passed by the OnDraw event.</param>
		private void DrawRecs(PaintEventArgs pea)
		{
			for (int i=1; i<=4; i++)
			{
				if (activeBox==i)
				{
					pea.Graphics.FillRectangle(SystemBrushes.Highlight, rec[i-1]);
				}
			}
		}

		/// <summary>
		/// Set focus when the control gets focus via ex. the TAB button
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			// Focus always starts on the days box, whatever was active before.
			activeBox = 1;
			Refresh();
		}
 
		/// <summary>
		/// Turn off focus when the control loses focus.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			activeBox = 0;
			Refresh();		}

		/// <summary>
		/// Add one to the specific box.
		/// If box is 1 this is 1 day, if 2 => 1 hour, 3 => 1 minute, 4 => 1 second
		/// </summary>
		/// <param name="box">The timespan part to increase by one</param>
		private void AddOneToBox(int box)
		{
			if (box==1)
			{
				// Days stop at 9999, the most four digits can show. Smaller parts wrap and carry
				// one into the next larger part.
				if(number[box-1] < 9999)
				{
					number[box-1] += 1;
					Refresh();
				}
			}
			else if(box==2)
			{
				// Going past 23 resets hours to 0 and carries one day.
				if(number[box-1] < 23)
				{
					number[box-1] += 1;
				}
				else 
				{
					number[box-1] = 0;
					AddOneToBox(box-1);
				}
				Refresh();
			}
			else if(box==3)
			{
				if(number[box-1] < 59)
				{
					number[box-1] += 1;
				}
				else 
				{
					number[box-1] = 0;
					AddOneToBox(box-1);
				}
				Refresh();
			}
			else if(box==4)
			{
				if(number[box-1] < 59)
				{
					number[box-1] += 1;
				}
				else 
				{
					number[box-1] = 0;
					AddOneToBox(box-1);
				}
				Refresh();
			}
		}

		/// <summary>
		/// Remove one from the specific box.
		/// If box is 1 this is 1 day, if 2 => 1 hour, 3 => 1 minute, 4 => 1 second
		/// </summary>
		/// <param name="box">The timespan part to decrease by one</param>
		private void SubOneFromBox(int box)
		{
			if (box==1)
			{
				// Days stop at 0. Smaller parts wrap to their maximum and borrow one from the next
				// larger part; with only zeros above them there is nothing to borrow and they stop
				// at 0 too.
				if(number[box-1] > 0)
				{
					number[box-1] -= 1;
					Refresh();
				}
			}
			else if(box==2)
			{
				if(number[box-1] > 0)
				{
					number[box-1] -= 1;
				}
				else if (number[0] > 0)
				{
					number[box-1] = 23;
					SubOneFromBox(box-1);
				}
				Refresh();
			}
			else if(box==3)
			{
				if(number[box-1] > 0)
				{
					number[box-1] -= 1;
				}
				else if (number[0] + number[1] > 0)
				{
					number[box-1] = 59;
					SubOneFromBox(box-1);
				}
				Refresh();
			}
			else if(box==4)
			{
				if(number[box-1] > 0)
				{
					number[box-1] -= 1;
				}
				else if (number[0] + number[1] + number[2] > 0)
				{
					number[box-1] = 59;
					SubOneFromBox(box-1);
				}
				Refresh();
			}
		}

		/// <summary>
		/// Handle the arrow keys: left and right move between the boxes, up and down change the value.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
			// Left and Right wrap around the four boxes. With no box active they do nothing.
			if (e.KeyValue == Convert.ToInt32(Keys.Left))
			{
				if (activeBox > 1)
				{
					activeBox--;
					Refresh();
				}
				else if(activeBox==1)
				{
					activeBox = 4;
					Refresh();
				}
			}
			else if (e.KeyValue == Convert.ToInt32(Keys.Right))
			{
				if (activeBox < 4)
				{
					activeBox++;
					Refresh();
				}
				else if(activeBox==4)
				{
					activeBox = 1;
					Refresh();
				}
			}
			else if (e.KeyValue == Convert.ToInt32(Keys.Up))
			{
				// Up and Down act on key release, so holding the key steps once rather than on
				// auto-repeat.
				AddOneToBox(activeBox);
				CheckMinMax();
				Refresh();
				OnValueChanged();
			}
			else if (e.KeyValue == Convert.ToInt32(Keys.Down))
			{
				SubOneFromBox(activeBox);
				CheckMinMax();
				Refresh();
				OnValueChanged();
			}
		}

		/// <summary>
		/// Set that arrows keys are to be used by the control.
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys must be reported as input keys. Otherwise the form uses them for focus
			// navigation and they never reach OnKeyUp.
			base.IsInputKey(keyData);
			switch (keyData)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
				default:
					return base.IsInputKey(keyData);
			}
		}
		#endregion

		#region Eventhandlers

		/// <summary>
		/// Catch keystrokse 
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
			if(activeBox > 0)
			{
				Keys key = e.KeyData;
				// KeyData includes modifier flags. A digit pressed with Shift, Ctrl or Alt matches
				// none of these and is ignored.
				if(key == Keys.D0 ||				//  DO to D9	- Used to set the numbers via the number buttons
					key == Keys.D1 || 
					key == Keys.D2 || 
					key == Keys.D3 || 
					key == Keys.D4 || 
					key == Keys.D5 || 
					key == Keys.D6 || 
					key == Keys.D7 || 
					key == Keys.D8 || 
					key == Keys.D9)
				{
					// Digit entry shifts the part left and appends the new digit. Hours 04
					// followed by 7 becomes 47, and days 0123 followed by 5 becomes 1235. Key
					// names run from "D0" to "D9", so the digit is the second character.
					if(activeBox > 1)
						number[activeBox-1] = Convert.ToInt32(number[activeBox-1].ToString("00").Substring(1,1) + Convert.ToInt32(key.ToString().Substring(1,1)));
					else
						number[activeBox-1] = Convert.ToInt32(number[activeBox-1].ToString("0000").Substring(1,3) + Convert.ToInt32(key.ToString().Substring(1,1)));
			
					CheckMinMax();
					Refresh();
					OnValueChanged();
				}
				else if(key == Keys.NumPad0 || 		// NumPad0 to NumPad 9	 - Used to sert the numbers via the numpad
						key == Keys.NumPad1 || 
						key == Keys.NumPad2 || 
						key == Keys.NumPad3 || 
						key == Keys.NumPad4 || 
						key == Keys.NumPad5 || 
						key == Keys.NumPad6 || 
						key == Keys.NumPad7 || 
						key == Keys.NumPad8 || 
						key == Keys.NumPad9)
				{
					// Numpad key names run from "NumPad0" to "NumPad9", so the digit is the
					// seventh character.
					if(activeBox > 1)
						number[activeBox-1] = Convert.ToInt32(number[activeBox-1].ToString("00").Substring(1,1) + Convert.ToInt32(key.ToString().Substring(6,1)));
					else
						number[activeBox-1] = Convert.ToInt32(number[activeBox-1].ToString("0000").Substring(1,3) + Convert.ToInt32(key.ToString().Substring(6,1)));
			
					CheckMinMax();
					Refresh();
					OnValueChanged();
				}
				else if(key == Keys.Delete)				//Delete, Back	- Remove the value in the selected box
				{
					number[activeBox-1] = 0;
					CheckMinMax();
					Refresh();
					OnValueChanged();
				}
				else if(key == Keys.Back)
				{
					// Back clears the part and moves one box left, staying on days once there.
					number[activeBox-1] = 0;
					if(activeBox > 1)
					{
						activeBox--;
					}
					CheckMinMax();
					Refresh();
					OnValueChanged();
				}
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel (e);
			// One wheel notch is 120. Smaller deltas are ignored, and a multi-notch delta still
			// steps only once.
			if(e.Delta >= 120)
			{
				AddOneToBox(activeBox);
				CheckMinMax();
				Refresh();
				OnValueChanged();
			}
			else if(e.Delta <= -120)
			{
				SubOneFromBox(activeBox);
				CheckMinMax();
				Refresh();
				OnValueChanged();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// Boundaries follow the widths computed in the last paint. A click between boxes or
			// past the seconds box leaves the selection as it is.
			if(e.X > 2 && e.X < 2 + xSizeDays)
			{
				activeBox = 1;
				Refresh();
			}
			else if(e.X > 2 + xSizeDays + brec[0].Width && e.X < 2 + xSizeDays + xSize + brec[0].Width)
			{
				activeBox = 2;
				Refresh();
			}
			else if(e.X > 2 + xSizeDays + xSize + brec[0].Width + brec[1].Width && e.X < 2 + xSizeDays + xSize*2 + brec[0].Width + brec[1].Width)
			{
				activeBox = 3;
				Refresh();
			}
			else if(e.X > 2 + xSizeDays + xSize*2 + brec[0].Width + brec[1].Width + brec[2].Width && e.X < 2 + xSizeDays + xSize*3 + brec[0].Width + brec[1].Width + brec[2].Width)
			{
				activeBox = 4;
				Refresh();
			}
		}

		#endregion

		#region Visual components (Dont look if u are not a Visual Studio.NET come-one)
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TimeSpanPicker
			// 
			this.DoubleBuffered = true;
			this.Name = "TimeSpanPicker";
			this.Size = new System.Drawing.Size(201, 30);
			this.SizeChanged += new System.EventHandler(this.TimeSpanPicker_SizeChanged);
			this.ResumeLayout(false);

		}

		#region size calc.
		private void CalculateBoxSize()
		{
			if(Font != null)
			{
				Graphics g = CreateGraphics();
				SizeF ts = g.MeasureString("00", Font);
				SizeF tl = g.MeasureString("dddd:hh:mm:ss", _labelFont);
				// When the label is shown, the height leaves room for its line under the numbers.
				if(DrawInfoLabel)
					Height = (int)Math.Ceiling(ts.Height + tl.Height ) + 1;
				else
					Height = (int)Math.Ceiling(ts.Height ) + 2;
				ts = g.MeasureString("0000.00:00:00", Font);
				Width = (int)Math.Ceiling(ts.Width);
				// Width is fixed by the font, and MinimumSize stops the control being made
				// narrower than its text.
				MinimumSize = new Size(Width, 0);
				g.Dispose();
				g=null;	
			}
		}
		/// <summary>
		/// Don't do resizing in this func. It is implemented in the "OnPaint event"
		/// </summary>
		public new System.Drawing.Size Size
		{
			get
			{
				return base.Size;
			}
			// Assigning Size through this type keeps the current size and only repaints; the size
			// comes from CalculateBoxSize.
			set
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Perform sizecalculation and draw the control
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			// Calculate the size of the boxes and the space between them.
			if (Font !=  null)
			{
				SizeF ts = e.Graphics.MeasureString("00", Font);
				xSize = (int)Math.Floor(ts.Width-2);
				ySize = (int)Math.Round(ts.Height-2);
				SizeF tsd = e.Graphics.MeasureString("0000", Font);
				xSizeDays = (int)Math.Floor(tsd.Width-2);
			}
			else 
			{
				xSize = (Width - 1)/5;
				ySize = Height - 1 - 3;
			}

			// Set the sizes.
			rec[0] = new RectangleF(2,2,xSizeDays,ySize);
			// Each box starts one pixel after the previous one ends.
			rec[1] = new RectangleF(rec[0].Right+1,2,xSize,ySize);
			rec[2] = new RectangleF(rec[1].Right+1,2,xSize,ySize);
			rec[3] = new RectangleF(rec[2].Right+1,2,xSize,ySize);

			brec[0] = new RectangleF(rec[0].X+rec[0].Width,2,2,ySize);
			brec[1] = new RectangleF(rec[1].X+rec[1].Width,2,2,ySize);
			brec[2] = new RectangleF(rec[2].X+rec[2].Width,2,2,ySize);

			// Trim before drawing, so overflowing typed parts never show.
			CheckNumbers();

			// Draw the control
			e.Graphics.FillRectangle(SystemBrushes.Window, 0,0,Width-1,Height-1);
			e.Graphics.DrawRectangle(Pens.Gray, 0,0, Width-1,Height-1);

			// Fill the active box before drawing the digits, so the highlighted text lands on top.
			DrawRecs(e);
			DrawNumbers(e);
		}

		#endregion


		private void TimeSpanPicker_SizeChanged(object sender, System.EventArgs e)
		{
			Invalidate();
		}
		#endregion

		#region ValueChanged

		public delegate void ValueChangedEventHandler(object sender);
		
		#endregion

		
		/// <summary>
		/// Defaults allow zero up to TimeSpan.MaxValue, so negative values set through Value become
		/// zero.
		/// </summary>
		private TimeSpan _max = TimeSpan.MaxValue;
		public TimeSpan Min 
		{
			get { return _min; }
			set 
			{ 
				if (Value < value)
				{
					Value = value;
				}
				_min = value; 
			}
		}

		public TimeSpan Max 
		{
			get { return _max; }
			set 
			{ 
				if (Value > value)
				{
					Value = value;
				}
				_max = value; 
			}
		}

		public TimeSpan Value 
		{
			get 
			{
				return IntArrayToTimeSpan();
			}
			set 
			{
				TimeSpan clamped = value;

				if (value < _min)
				{
					clamped = _min;
				}

				if (value > _max)
				{
					clamped = _max;
				}

				// Only the four parts are copied, so milliseconds are dropped: 1.5 seconds is
				// stored as 1 second.
				if (Value != clamped)
				{
					number[0] = clamped.Days;
					number[1] = clamped.Hours;
					number[2] = clamped.Minutes;
					number[3] = clamped.Seconds;
					OnValueChanged();
					oldValue = Value;
					this.Refresh();
				}
			}
		}

		private TimeSpan oldValue = new TimeSpan();
		private TimeSpan _min = new TimeSpan();

		// Convert the int array holding the numbers to a TimeSpan
		private TimeSpan IntArrayToTimeSpan()
		{
			// The TimeSpan constructor carries out-of-range parts upward. An untrimmed 0 days 47
			// hours reads here as 1.23:00:00.
			return new TimeSpan(number[0],number[1],number[2],number[3]);
		}

		#region ValueChanged
		public event EventHandler ValueChanged;
	
		protected virtual void OnValueChanged()
		{
			// Raises ValueChanged only when the value differs from the last one reported. A step
			// blocked at a limit fires nothing.
			if (Value != oldValue)
			{
				if (ValueChanged != null)	ValueChanged(this, new EventArgs());	// Throw the event.
				oldValue = Value;
			}
		}

		public string ReadableValue
		{
			get
			{
				System.Collections.ArrayList parts= new System.Collections.ArrayList();
				// Whole weeks replace days: 14 days gives "2 weeks", while 10 days and 3 hours
				// gives "10 days, 3 hours". Zero parts are left out, and an all-zero value gives
				// "Zero".
				if ((Value.Days%7) == 0)
				{
					int weeks = Value.Days/7;
					if (weeks==1)
					{
						parts.Add(weeks + " week");
					}
					if (weeks > 1)
					{
						parts.Add(weeks + " weeks");
					}
				}
				else
				{
					if(Value.Days==1)
					{
						parts.Add(Value.Days + " day");
					}
					else if(Value.Days > 1)
					{
						parts.Add(Value.Days + " days");
					}
				}

				if(Value.Hours==1)
				{
					parts.Add(Value.Hours + " hour");
				}
				if(Value.Hours>1)
				{
					parts.Add(Value.Hours + " hours");
				}

				if(Value.Minutes==1)
				{
					parts.Add(Value.Minutes + " minute");
				}
				if(Value.Minutes>1)
				{
					parts.Add(Value.Minutes + " minutes");
				}

				if(Value.Seconds==1)
				{
					parts.Add(Value.Seconds + " second");
				}
				if(Value.Seconds>1)
				{
					parts.Add(Value.Seconds + " seconds");
				}

				string readable="";
				for(int i=0; i<parts.Count; i++)
				{
					readable += parts[i];
					if (i<parts.Count-1)
					{
						readable += ", ";
					}
				}
				if(readable.Length==0)
					readable="Zero";

				return readable;
			}	
		}
		public string ReadableValue2
		{
			get
			{
				System.Collections.ArrayList parts= new System.Collections.ArrayList();
				// Same rules in "unit number" form: 14 days and 1 second gives "week 2, second 1".
				if (Value.Days>0 && (Value.Days%7) == 0)
				{
					int weeks = Value.Days/7;
					parts.Add("week " + weeks);
				}
				else
				{
					if(Value.Days>0)
					{
						parts.Add("day " + Value.Days);
					}
				}

				if(Value.Hours>0)
					parts.Add("hour " + Value.Hours);
				if(Value.Minutes>0)
					parts.Add("minute " + Value.Minutes);
				if(Value.Seconds>0)
					parts.Add("second " + Value.Seconds);

				string readable="";
				for(int i=0; i<parts.Count; i++)
				{
					readable += parts[i];
					if (i<parts.Count-1)
					{
						readable += ", ";
					}
				}
				if(readable.Length==0)
					readable="Zero";

				return readable;
			}	
		}
		#endregion
	}
}
