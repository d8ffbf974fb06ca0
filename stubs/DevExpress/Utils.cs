// Stand-in for DevExpress Utils and LookAndFeel (a commercial library that no registry serves).
// The bar stand-in shows hints as the strips' own tool tips; the look and feel sets the strips'
// render mode.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum ToolTipType { Standard }

	public class ToolTipController : Component
	{
		public ToolTipController(IContainer container) { container.Add(this); }
		public ToolTipType ToolTipType;
		public void SetSuperTip(Control control, object superTip) { }
	}
}

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, Style3D }

	public class UserLookAndFeel
	{
		/// <summary>Style3D draws the strips in the system's raised style.</summary>
		public LookAndFeelStyle Style
		{
			set { ToolStripManager.RenderMode = value == LookAndFeelStyle.Style3D ? ToolStripManagerRenderMode.System : ToolStripManagerRenderMode.Professional; }
		}
	}

	public class DefaultLookAndFeel
	{
		public readonly UserLookAndFeel LookAndFeel = new UserLookAndFeel();
	}
}
