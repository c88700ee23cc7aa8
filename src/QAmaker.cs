/*
 * Lets a user edit question-definition text, load it from a file or save it to one in the system
 * default encoding, and preview one question at a time. An edit discards the parsed Memori, so the
 * next 前へ or 次へ click parses the current text again. The click then steps by -1 or +1, writes the
 * page to one temporary file kept for the window's life, and shows it in axWeb. Closing the window
 * deletes that file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Choicer
{
	/// <summary>
	/// 問題定義ファイルを作成するウィンドウです。
	/// </summary>
	public class QAmaker : System.Windows.Forms.Form
	{
		/// <summary>
		/// Parsed preview of the current text; null after every edit until the next preview.
		/// </summary>
		private Memori memori;
		/// <summary>
		/// Created on the first preview and reused for every later preview.
		/// </summary>
		private string tmpPath;
		/// <summary>
		/// Shared null value passed by ref for every optional Navigate argument.
		/// </summary>
		object o = null;

		private System.Windows.Forms.TextBox textBox1;
		private AxSHDocVw.AxWebBrowser axWeb;
		private System.Windows.Forms.Button openbtn;
		private System.Windows.Forms.Button savebtn;
		private System.Windows.Forms.Button prevbtn;
		private System.Windows.Forms.Button nextbtn;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		public QAmaker()
		{
			InitializeComponent();
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.axWeb = new AxSHDocVw.AxWebBrowser();
			this.openbtn = new System.Windows.Forms.Button();
			this.savebtn = new System.Windows.Forms.Button();
			this.prevbtn = new System.Windows.Forms.Button();
			this.nextbtn = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.axWeb)).BeginInit();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.AcceptsReturn = true;
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.textBox1.Location = new System.Drawing.Point(0, 32);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox1.Size = new System.Drawing.Size(280, 280);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "";
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// axWeb
			// 
			this.axWeb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.axWeb.Location = new System.Drawing.Point(286, 32);
			this.axWeb.Size = new System.Drawing.Size(280, 280);
			this.axWeb.TabIndex = 5;
			this.axWeb.TabStop = false;
			// 
			// openbtn
			// 
			this.openbtn.Location = new System.Drawing.Point(4, 4);
			this.openbtn.Name = "openbtn";
			this.openbtn.TabIndex = 1;
			this.openbtn.Text = "開く";
			this.openbtn.Click += new System.EventHandler(this.openbtn_Click);
			// 
			// savebtn
			// 
			this.savebtn.Location = new System.Drawing.Point(84, 4);
			this.savebtn.Name = "savebtn";
			this.savebtn.TabIndex = 2;
			this.savebtn.Text = "保存";
			this.savebtn.Click += new System.EventHandler(this.savebtn_Click);
			// 
			// prevbtn
			// 
			this.prevbtn.Location = new System.Drawing.Point(286, 4);
			this.prevbtn.Name = "prevbtn";
			this.prevbtn.TabIndex = 3;
			this.prevbtn.Text = "前へ";
			this.prevbtn.Click += new System.EventHandler(this.prevbtn_Click);
			// 
			// nextbtn
			// 
			this.nextbtn.Location = new System.Drawing.Point(366, 4);
			this.nextbtn.Name = "nextbtn";
			this.nextbtn.TabIndex = 4;
			this.nextbtn.Text = "次へ";
			this.nextbtn.Click += new System.EventHandler(this.nextbtn_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "問題定義ファイル (*.def;*.csv)|*.def;*.csv|すべてのファイル (*.*)|*.*";
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.Filter = "問題定義ファイル (*.def;*.csv)|*.def;*.csv|すべてのファイル (*.*)|*.*";
			// 
			// QAmaker
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(566, 312);
			this.Controls.Add(this.nextbtn);
			this.Controls.Add(this.prevbtn);
			this.Controls.Add(this.savebtn);
			this.Controls.Add(this.openbtn);
			this.Controls.Add(this.axWeb);
			this.Controls.Add(this.textBox1);
			this.Name = "QAmaker";
			this.Text = "QAmaker";
			this.Closed += new System.EventHandler(this.QAmaker_Closed);
			((System.ComponentModel.ISupportInitialize)(this.axWeb)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		//改行をCRLFにそろえた本文
		private string CrlfText()
		{
			// Bare LF ends become CRLF and CRLF pairs stay single, so "a\nb\r\n" gives
			// "a\r\nb\r\n".
			return Regex.Replace(textBox1.Text, "\r?\n", "\r\n");
		}

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			// The preview is parsed again from the new text at the next 前へ / 次へ.
			memori = null;
		}

		private void openbtn_Click(object sender, System.EventArgs e)
		{
		//開く
			if(openFileDialog1.ShowDialog() == DialogResult.OK){
				StreamReader sr = new StreamReader(openFileDialog1.FileName, Encoding.Default);
				textBox1.Text = sr.ReadToEnd();
				sr.Close();
			}
		}

		private void savebtn_Click(object sender, System.EventArgs e)
		{
		//保存
			if(saveFileDialog1.ShowDialog() == DialogResult.OK){
				StreamWriter sw = new StreamWriter(saveFileDialog1.FileName, false, Encoding.Default);
				sw.Write(CrlfText());
				sw.Close();
			}
		}

		//プレビュー
		private void preview(int next)
		{
			try{
				// A parse error thrown here goes to the catch below, which shows it as a message
				// box.
				if(memori == null) memori = new Memori(CrlfText());
				memori.Nexti(next);
				if(tmpPath == null) tmpPath = Path.GetTempFileName();
				StreamWriter sw = new StreamWriter(tmpPath, false, Encoding.Default);
				sw.Write(memori.makeHtml());
				sw.Close();
				axWeb.Navigate(tmpPath, ref o, ref o, ref o, ref o);
			}catch(Exception e){
				MessageBox.Show(e.Message, "プレビューエラー");
			}
		}

		private void prevbtn_Click(object sender, System.EventArgs e)
		{
			preview(-1);
		}

		private void nextbtn_Click(object sender, System.EventArgs e)
		{
			preview(1);
		}

		private void QAmaker_Closed(object sender, System.EventArgs e)
		{
			if(tmpPath != null && File.Exists(tmpPath)) File.Delete(tmpPath);
		}
	}
}
