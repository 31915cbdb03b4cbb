/*
 * Shows a fixed-size dialog whose label reads the application's product name and version, closed
 * by its OK button.
 */
using System.Windows.Forms;

namespace HyperLyrics
{
	/// <summary>
	/// Help, About: the program's name and version.
	/// </summary>
	public class AboutForm : Form
	{
		private Label labelProduct;
		private Button buttonOK;

		public AboutForm()
		{
			InitializeComponent();
			labelProduct.Text = Application.ProductName + " " + Application.ProductVersion;
		}

		private void InitializeComponent()
		{
			this.labelProduct = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelProduct
			// 
			this.labelProduct.Location = new System.Drawing.Point(12, 20);
			this.labelProduct.Name = "labelProduct";
			this.labelProduct.Size = new System.Drawing.Size(236, 23);
			this.labelProduct.TabIndex = 0;
			this.labelProduct.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(92, 60);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// AboutForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(260, 100);
			this.Controls.Add(this.labelProduct);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About HyperLyrics";
			this.ResumeLayout(false);
		}
	}
}
