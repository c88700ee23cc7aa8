/*
 * Shows a fixed-size version dialog with no maximize or minimize box whose second label is filled
 * at construction with the executing assembly's version, while its OK button is the accept button
 * and closes it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Choicer
{
	/// <summary>
	/// バージョン情報のダイアログです。
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button okbtn;

		public About()
		{
			InitializeComponent();
			label2.Text = "バージョン " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.okbtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(290, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "MultiQA";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(290, 16);
			this.label2.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 66);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(290, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Copyright (C) 2003 Quiz Author. All Rights Reserved.";
			// 
			// okbtn
			// 
			this.okbtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okbtn.Location = new System.Drawing.Point(227, 92);
			this.okbtn.Name = "okbtn";
			this.okbtn.TabIndex = 3;
			this.okbtn.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.okbtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(314, 127);
			this.Controls.Add(this.okbtn);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "バージョン情報";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
