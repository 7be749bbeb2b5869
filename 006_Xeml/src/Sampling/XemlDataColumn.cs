/*
 * A DataColumn that carries a Visible flag, which the formatter sets from Column.Enabled.
 */
using System.Data;

namespace Xeml.Sampling
{
	public class XemlDataColumn : DataColumn
    {
		private bool _visible;
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value;}
		}		
	}
}
