/*
 * Dialog for tuning a start/stop filter against a fetched page's HTML. The raw source sits on the
 * left and the filtered result on the right. Every change to the source, the start text or the
 * stop text reruns Form1.FilterWebpage with the current filter, so the output always matches the
 * boxes. The caller sets htmlSrc, Filter and fullSrcUrl before showing the form, and reads Filter
 * back after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;


namespace HyperLyrics
{
	public class FilterEditorForm : Form
	{
		// System references
		private IContainer components;
		private TextBox textSrcView;
		private TextBox textOutputView;
		private TableLayoutPanel tableLayoutPanel2;
		private Panel panel1;
		private Label label1;
		private Button buttonUseSelForStop;
		private Button buttonUseSelForStart;
		private TextBox textboxStopText;
		private TextBox textboxStartText;
		private Label label2;
		private Label label3;
		private TextBox textboxUrl;
		private SplitContainer splitContainer2;
		private FlowLayoutPanel flowLayoutPanel2;
		private Button buttonOK;
		private Button buttonCancel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		// Initializes the GUI contents.
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterEditorForm));
			this.textSrcView = new System.Windows.Forms.TextBox();
			this.textOutputView = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonUseSelForStop = new System.Windows.Forms.Button();
			this.buttonUseSelForStart = new System.Windows.Forms.Button();
			this.textboxStopText = new System.Windows.Forms.TextBox();
			this.textboxStartText = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.textboxUrl = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// textSrcView
			// 
			this.textSrcView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textSrcView.Location = new System.Drawing.Point(0, 0);
			this.textSrcView.Multiline = true;
			this.textSrcView.Name = "textSrcView";
			this.textSrcView.ScrollBars = ScrollBars.Both;
			this.textSrcView.Size = new System.Drawing.Size(455, 402);
			this.textSrcView.TabIndex = 0;
			this.textSrcView.TextChanged += new System.EventHandler(this.srcChanged);
			// 
			// textOutputView
			// 
			this.textOutputView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textOutputView.Location = new System.Drawing.Point(0, 0);
			this.textOutputView.Multiline = true;
			this.textOutputView.Name = "textOutputView";
			this.textOutputView.ScrollBars = ScrollBars.Both;
			this.textOutputView.Size = new System.Drawing.Size(336, 402);
			this.textOutputView.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonUseSelForStop);
			this.panel1.Controls.Add(this.buttonUseSelForStart);
			this.panel1.Controls.Add(this.textboxStopText);
			this.panel1.Controls.Add(this.textboxStartText);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(3, 515);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(384, 64);
			this.panel1.TabIndex = 1;
			// 
			// buttonUseSelForStop
			// 
			this.buttonUseSelForStop.Location = new System.Drawing.Point(160, 16);
			this.buttonUseSelForStop.Name = "buttonUseSelForStop";
			this.buttonUseSelForStop.Size = new System.Drawing.Size(121, 21);
			this.buttonUseSelForStop.TabIndex = 2;
			this.buttonUseSelForStop.Text = "Use selection";
			this.buttonUseSelForStop.UseVisualStyleBackColor = true;
			this.buttonUseSelForStop.Click += new System.EventHandler(this.buttonUseSelForStop_Click);
			// 
			// buttonUseSelForStart
			// 
			this.buttonUseSelForStart.Location = new System.Drawing.Point(3, 16);
			this.buttonUseSelForStart.Name = "buttonUseSelForStart";
			this.buttonUseSelForStart.Size = new System.Drawing.Size(121, 21);
			this.buttonUseSelForStart.TabIndex = 2;
			this.buttonUseSelForStart.Text = "Use selection";
			this.buttonUseSelForStart.UseVisualStyleBackColor = true;
			this.buttonUseSelForStart.Click += new System.EventHandler(this.buttonUseSelForStart_Click);
			// 
			// textboxStopText
			// 
			this.textboxStopText.Location = new System.Drawing.Point(157, 43);
			this.textboxStopText.Name = "textboxStopText";
			this.textboxStopText.Size = new System.Drawing.Size(124, 20);
			this.textboxStopText.TabIndex = 1;
			this.textboxStopText.TextChanged += new System.EventHandler(this.stopTextChanged);
			// 
			// textboxStartText
			// 
			this.textboxStartText.Location = new System.Drawing.Point(3, 43);
			this.textboxStartText.Name = "textboxStartText";
			this.textboxStartText.Size = new System.Drawing.Size(124, 20);
			this.textboxStartText.TabIndex = 1;
			this.textboxStartText.TextChanged += new System.EventHandler(this.startTextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(157, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(49, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Stop text";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(49, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Start text";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.textboxUrl, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.label3, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.splitContainer2, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel2, 0, 4);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 5;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 68F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 72F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(801, 626);
			this.tableLayoutPanel2.TabIndex = 1;
			// 
			// textboxUrl
			// 
			this.textboxUrl.Dock = System.Windows.Forms.DockStyle.Top;
			this.textboxUrl.Location = new System.Drawing.Point(3, 71);
			this.textboxUrl.Name = "textboxUrl";
			this.textboxUrl.ReadOnly = true;
			this.textboxUrl.Size = new System.Drawing.Size(795, 20);
			this.textboxUrl.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(788, 39);
			this.label3.TabIndex = 0;
			this.label3.Text = resources.GetString("label3.Text");
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(3, 107);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.textSrcView);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.textOutputView);
			this.splitContainer2.Size = new System.Drawing.Size(795, 402);
			this.splitContainer2.SplitterDistance = 455;
			this.splitContainer2.TabIndex = 5;
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.Controls.Add(this.buttonCancel);
			this.flowLayoutPanel2.Controls.Add(this.buttonOK);
			this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 587);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(795, 36);
			this.flowLayoutPanel2.TabIndex = 6;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(717, 3);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(636, 3);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// FilterEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(801, 626);
			this.Controls.Add(this.tableLayoutPanel2);
			this.Name = "FilterEditorForm";
			this.Text = "Simple Filter Editor";
			this.Shown += new System.EventHandler(this.FilterEditorForm_Shown);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel1.PerformLayout();
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.Panel2.PerformLayout();
			this.splitContainer2.ResumeLayout(false);
			this.flowLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}


		public string htmlSrc
		{
			get
			{
				return this.textSrcView.Text;
			}
			set
			{
				this.textSrcView.Text = value;
				// Assigning the text fires srcChanged, so the output pane is refiltered with
				// whatever filter is set at that moment.
				this.textSrcView.Select(0, 0);
			}
		}

		public SimpleFilterEntry Filter
		{
			// This may not work, the struct would need to be copied back
			get{return myFilter; }
			set { myFilter = value; }
		}

		private SimpleFilterEntry myFilter = new SimpleFilterEntry();
		/// <summary>
		/// Only copied into the read-only URL box when the form is shown.
		/// </summary>
		public string fullSrcUrl;


		public FilterEditorForm()
		{
			// Creates the GUI and sets the defaults
			InitializeComponent();

			// Empty strings rather than null, so refiltering before Filter is assigned has defined
			// fields.
			myFilter.domainName = "";
			myFilter.stopString = "";
			myFilter.startString = "";
		}

		/// <summary>
		/// Copies the source pane's selection into the stop box; the TextChanged that follows
		/// stores it in the filter and refilters.
		/// </summary>
		private void buttonUseSelForStop_Click(object sender, EventArgs e)
		{
			this.textboxStopText.Text = this.textSrcView.SelectedText;
		}

		private void buttonUseSelForStart_Click(object sender, EventArgs e)
		{
			this.textboxStartText.Text = this.textSrcView.SelectedText;
		}

		/// <summary>
		/// Filling the boxes here fires startTextChanged and stopTextChanged, which write the same
		/// values back and refresh the output.
		/// </summary>
		private void FilterEditorForm_Shown(object sender, EventArgs e)
		{
			this.textboxUrl.Text = fullSrcUrl;
			this.textboxStartText.Text = myFilter.startString;
			this.textboxStopText.Text = myFilter.stopString;
		}

		private void startTextChanged(object sender, EventArgs e)
		{
			myFilter.startString = textboxStartText.Text;
			textOutputView.Text = Form1.FilterWebpage(textSrcView.Text, myFilter);
		}

		private void stopTextChanged(object sender, EventArgs e)
		{
			myFilter.stopString = textboxStopText.Text;
			textOutputView.Text = Form1.FilterWebpage(textSrcView.Text, myFilter);
		}

		/// <summary>
		/// Refilters with the unchanged filter because only the source differs.
		/// </summary>
		private void srcChanged(object sender, EventArgs e)
		{
			textOutputView.Text = Form1.FilterWebpage(textSrcView.Text, myFilter);
		}
	}
}
