/*
 * Holds one MonthCalendar in a fixed tool window titled カレンダー and has nothing beyond its designer
 * layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Choicer
{
	/// <summary>
	/// カレンダーを表示するウィンドウです。
	/// </summary>
	public class calForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MonthCalendar monthCalendar1;

		public calForm()
		{
			InitializeComponent();
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
			this.SuspendLayout();
			// 
			// monthCalendar1
			// 
			this.monthCalendar1.Location = new System.Drawing.Point(0, 0);
			this.monthCalendar1.Name = "monthCalendar1";
			this.monthCalendar1.TabIndex = 0;
			// 
			// calForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(178, 155);
			this.Controls.Add(this.monthCalendar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "calForm";
			this.Text = "カレンダー";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
