using System.Windows.Forms;

namespace HyperLyrics
{
	/// <summary>
	/// Opened by File, Config, which the main form's designer disables; it has no settings yet.
	/// </summary>
	public class ConfigForm : Form
	{
		public ConfigForm()
		{
			this.Text = "Config";
		}
	}
}
