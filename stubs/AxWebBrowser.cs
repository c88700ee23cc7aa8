// Stand-in for Internet Explorer's WebBrowser ActiveX control (AxSHDocVw.AxWebBrowser), which
// cannot run under Mono. It renders no HTML: Navigate shows the navigated file as readable text.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize
	{
		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Vertical;
		}

		public AxHost.State OcxState { get; set; }

		public void BeginInit() { }

		public void EndInit() { }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			string html = File.ReadAllText(URL);
			html = Regex.Replace(html, @"<(head|script)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"\r?\n", "");
			html = Regex.Replace(html, @"<(br|/tr|/p|/h\d)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"</t[dh]>", "\t", RegexOptions.IgnoreCase);
			Text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
		}
	}
}
