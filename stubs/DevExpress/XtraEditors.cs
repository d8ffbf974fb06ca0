// Stand-in for DevExpress XtraEditors (a commercial library that no registry serves): the editor
// settings that MainForm hands to its bar editors. The bar stand-in draws them as text boxes.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItem : Component, ISupportInitialize
	{
		public string Name;
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder }
}
