using System.Windows.Forms;

namespace HyperLyrics
{
	/// <summary>
	/// The debug window that Form1 fills during page loads. Form1 keeps one instance and shows it
	/// again and again, so closing it only hides it.
	/// </summary>
	public class DebugText : Form
	{
		public TextBox textBox1;

		public DebugText()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox1.TabIndex = 0;
			// 
			// DebugText
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(500, 300);
			this.Controls.Add(this.textBox1);
			this.Name = "DebugText";
			this.Text = "Debug Output";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DebugText_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void DebugText_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason != CloseReason.UserClosing) return;
			e.Cancel = true;
			Hide();
		}
	}
}
