/*
 * Parses a quiz definition text into questions with up to five answer fields, then serves them one
 * at a time as HTML pages, checks typed answers and keeps a running score table in an HTML file.
 * The constructor runs Split, which fills memori. makeHtml then chooses the current question
 * according to Mode and shuffles its choices, recording in kotae the on-screen number of the
 * correct one. Equal and getSolve read that same Now and kotae, so they must follow a makeHtml
 * call. Sum and Fuseikai feed addSeiseki, which appends a row to the file that makeSeisekiFile
 * creates, and makeJavascript exports every question as a self-contained browser quiz.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;

namespace Choicer
{
	public class Choice
	{
		/// <summary>
		/// Set by makeHtml in modes 6 and 10 once the final question has been chosen; nothing in
		/// this class clears it again.
		/// </summary>
		public bool EndQuestion;

		/// <summary>
		/// Selects the question order: 5 is random with repeats, 6 is random without repeats, 9 is
		/// sequential and wrapping, and 10 is sequential once; the same values pick the mode code
		/// that addSeiseki writes.
		/// </summary>
		private int Mode;
		/// <summary>
		/// Source path with a trailing .tmp removed; only its file name is written to the score
		/// table.
		/// </summary>
		private string deffile;
		private string file;
		public string htmlPath;
		/// <summary>
		/// Question number shown on the page and the answered count in the score row; it starts at
		/// 1 and is not advanced by this class.
		/// </summary>
		public int Sum;
		/// <summary>
		/// Count of wrongly answered questions, at most one per question because Equal guards it
		/// with Gone.
		/// </summary>
		public int Fuseikai;
		/// <summary>
		/// True once the current question has been judged, so repeated wrong guesses are not
		/// counted again.
		/// </summary>
		public bool Gone;
		private Random r;
		/// <summary>
		/// Separate generator used only for shuffling choices in makeHtml.
		/// </summary>
		private Random r2;
		/// <summary>
		/// Index of the current question in memori; it is -1 until makeHtml picks one, so the first
		/// increment in modes 9 and 10 lands on 0.
		/// </summary>
		public int Now;
		public string Text;
		/// <summary>
		/// One-based on-screen number of the correct choice after shuffling, written by makeHtml.
		/// </summary>
		public int kotae;
		/// <summary>
		/// One row per question: slot 0 holds the question, slot 1 the correct answer and slots 2
		/// to rows the other choices; unused slots stay null, and a null slot 2 marks a free-text
		/// question.
		/// </summary>
		private string[][] memori;
		public int cols;
		public int rows;
		/// <summary>
		/// Marks which answer slots have already been drawn while shuffling one page.
		/// </summary>
		private int[] check;
		private int[] Qcheck; 	// 0ではまだ見ていない、1ではもう見た、2は不正解

		public Choice(string buf, string filePath, string html, int mode)
		{
			Mode = mode;
			file = filePath;
			deffile = Regex.Replace(file, @"\.tmp$", "");
			htmlPath = html;
			r = new Random();
			r2 = new Random();
			cols = 0;
			rows = 5;
			check = new int[rows];
			Text = buf;
			// Split must run before Qcheck is sized, because Split is what sets cols.
			Split();
			Now = -1;
			Qcheck = new int[cols];
			for(int i=0;i<cols;i++){
				Qcheck[i] = 0;
			}
			Sum = 1;
		  	Fuseikai = 0;
		  	Gone = false;
		  	EndQuestion = false;
		}

		/// <summary>
		/// Each question takes two lines, the question and then its comma-separated answers with
		/// the correct one first; the literal #{conma} stands for a comma inside a field.
		/// </summary>
		private void Split()
		{
			Regex r1 = new Regex(@"/\*[^*]*[^/]*\*/");
			Regex r2 = new Regex(@"(\r\n\r\n|,\r\n)");
			Regex r3 = new Regex(@",,");
			Regex r4 = new Regex(@"^\r\n");
			Regex r5 = new Regex("\n");

			Text = r1.Replace(Text, "");
			// Repeats until nothing changes, so runs of blank lines and lines ending in a comma
			// all collapse to one CRLF; empty fields are collapsed the same way below.
			while(Text != r2.Replace(Text, "\r\n")){
				Text = r2.Replace(Text, "\r\n");
			}
			while(Text != r3.Replace(Text, ",")){
				Text = r3.Replace(Text, ",");
			}
			// Without Multiline, ^ matches only the start of the text, so this drops just one
			// leading blank line.
			Text = r4.Replace(Text, "");
			// Two lines per question: 3 questions give 5 line breaks, or 6 with a trailing one,
			// and (5+1)/2 and (6+1)/2 both yield 3.
			cols = (r5.Matches(Text).Count+1)/2;
			if(cols < 1){
			  	throw new Exception("この問題定義ファイルには不適当な部分があります。\r\n内容を確認して下さい。");
			}
			memori = new string[cols][];
			for(int i=0;i<cols;i++){
				memori[i] = new string[rows+1];
			}
			int p = 0, k = 0, y = 0;
			for(int i=0;i<Text.Length;i++){
				if(Text[i].CompareTo('\n') == 0){
					// The question line ends one character before the \n, which drops its \r.
					memori[k][y] = Text.Substring(p, i-1-p);
					p = i+1;
					y = y+1;
					i++;
					for(;i<Text.Length;i++){
						// The answer line ends at the next \n or at the end of the text; its last
						// field can still carry the line break, so CRLF is stripped from it.
						if(Text[i].CompareTo('\n') == 0 || i == Text.Length-1){
							memori[k][y] = Text.Substring(p, i+1-p);
							memori[k][y] = memori[k][y].Replace("\r\n", "").Replace("#{conma}", ",");
							p = i+1;
							k = k+1;
							y = 0;
							break;
						} else if(Text[i].CompareTo(',') == 0){
							memori[k][y] = Text.Substring(p, i-p).Replace("#{conma}", ",");
							p = i+1;
							y = y+1;
							// Answers beyond the fifth all land in slot rows, so the last one
							// written there wins.
							if(y > rows)
								y--;
						}
					}
				}
			}
		}

		private void rnd()
		{
			Now = r.Next(cols);
		}

		/// <summary>
		/// Draws random indices until it finds an unseen question, then marks it seen and makes it
		/// current; EndQuestion is raised when Sum has reached cols at that pick, or after more
		/// than 3*cols misses when every entry is 1.
		/// </summary>
		private void rnd2()
		{
			int count = 0;
			for(;;){
				int temp=r.Next(cols);
				if(Qcheck[temp] == 0){
					if(Sum == cols) EndQuestion = true;
					Now = temp;
					Qcheck[temp] = 1;
					return;
				} else if(count > cols*3 && allValueIsNum(Qcheck, 1)){
					EndQuestion = true;

					return;
				}
				count++;
			}
		}

		/// <summary>
		/// True when every element equals num, and also for an empty array.
		/// </summary>
		private bool allValueIsNum(int[] a, int num){
			for(int i=0;i<a.Length;i++){
				if(a[i] != num) return false;
			}
			return true;
		}
		
		/// <summary>
		/// For multiple-choice questions the shuffled number comes first, giving for example ( 3 )
		/// followed by the answer text.
		/// </summary>
		public string getSolve()
		{
			if(memori[Now][2] != null)
				return " ( " + kotae.ToString() + " ) " + memori[Now][1];

			return memori[Now][1];
		}

		public string makeHtml()
		{
			string str, ch = "";
			int num = 0;
			switch(Mode){
				case 5:
					rnd();
					break;
				case 6:
					rnd2();
					// Modes 6 and 10 append the question total to the heading.
					ch = " ("+cols+"問中)";
					break;
				case 9:
					Now++;
					// Mode 9 wraps from the last question back to index 0.
					if(Now == cols)
						Now = 0;
					break;
				case 10:
					Now++;
					// Mode 10 ends at the last index instead of wrapping.
					if(Now == cols-1)
						EndQuestion = true;
					ch = " ("+cols+"問中)";
					break;
			}
			// Cleared for each page so every shuffle starts with no slots drawn.
			for(int i=0;i<rows;i++)
				check[i] = 0;
			str = "<html>\r\n" +
			      "<head>\r\n" +
			      "<link REL=\"stylesheet\" TYPE=\"text/css\" HREF=\"styledef.css\">\r\n" +
			      "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=shift-jis\">\r\n" +
			      "</head>\r\n" +
			      "<body>";
			if(memori.Length > 0){
				str += "<font size=2>第"+Sum+"問"+ch+"</font><br><br>\r\n" +
				      memori[Now][0].Replace("\r\n", "") + "\r\n" +
				      "<br><br>\r\n";
				int cnt=0, o=0;
				// Draws slot numbers until all rows distinct ones are used, which shuffles the
				// answers; null slots use up a draw but get no number, so three answers are
				// numbered 1 to 3.
				while(true){
					if(cnt >= rows)
					break;
					// Each memori row has rows+1 entries, so num runs from 1 to rows and num-1
					// indexes check.
					num = r2.Next(memori[Now].Length-1)+1;
					if(check[num-1] == 0){
						check[num-1] = 1;
						cnt++;
						if(memori[Now][num] != null && memori[Now][2] != null){
							o = o+1;
							// Slot 1 holds the correct answer, so its display number becomes
							// kotae.
							if(num == 1)
								kotae = o;
							str += " ( "+o+" ) "+memori[Now][num]+"<br>";
						}
					}
				}
			}
			str += "</body></html>";
			return str;
		}

		public bool Equal(string str1)
		{
			// Half-width and ideographic spaces are removed before comparing.
			Regex r = new Regex("[ \u3000]+");
			string str = r.Replace(str1, "");
			CompareInfo ci = CompareInfo.GetCompareInfo("ja-JP");
			// For multiple choice the displayed number is accepted, and IgnoreWidth lets a
			// full-width ２ match 2.
			if(memori[Now][2] != null
			   && (str == kotae.ToString()
			   || ci.Compare(str, kotae.ToString(), CompareOptions.IgnoreWidth) == 0
			   )){
				Gone = true;
				MessageBox.Show("正解です。","おめでとう!!!", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			} else if(str == memori[Now][1]){
				Gone = true;
				MessageBox.Show("正解です。","おめでとう!!!", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			} else {
				// Only the first wrong judgment per question is scored, and that question is
				// marked 2 in Qcheck.
				if(!Gone){
				  	Gone = true;
				  	Fuseikai++;
				  	Qcheck[Now] = 2;
				}
				MessageBox.Show("不正解です。", "残念!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}


		/// <summary>
		/// Writes the score file with an empty table header only when no file exists; addSeiseki
		/// needs this file to be present.
		/// </summary>
		public void makeSeisekiFile()
		{
			if(File.Exists(htmlPath) == false){
				string str = "<html><head>\r\n"+
                		"<link REL=\"stylesheet\" TYPE=\"text/css\" HREF=\"styledef.css\">\r\n"+
						"<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\r\n"+
						"</head>\r\n"+
						"<body><table border=1><tr><th>年月日</th><th>時間</th><th>ファイル名</th><th>解答数</th><th>正解数</th><th width=100>正解率</th><th>モード</th></tr>\r\n</table></body></html>";
				try{
					StreamWriter sw = new StreamWriter(htmlPath);
					sw.Write(str);
					sw.Close();
				} catch(Exception exp){
					MessageBox.Show(exp.Message, "成績ファイル初期化エラー");
				}
			}
		}


		/// <summary>
		/// Appends one result row by removing the closing tags, adding the row with fresh closing
		/// tags and writing the whole text back.
		/// </summary>
		public void addSeiseki()
		{
			string ch = "", str="";
			StreamReader sr = new StreamReader(htmlPath);
			str = sr.ReadToEnd();
			sr.Close();
			// Maps Mode to the short code shown in the mode column.
			switch(Mode){
				case 5:
					ch = "ER";
					break;
				case 6:
					ch = "RR";
					break;
				case 9:
					ch = "EO";
					break;
				case 10:
					ch = "RO";
					break;
			}
			DateTime dt = DateTime.Now;
			// The bar width is the integer percentage correct: Sum 8 and Fuseikai 2 give 6 correct
			// and a width of 100*6/8 = 75.
			str = str.Replace("</table></body></html>", "")
			            + "<tr><td>"+dt.ToShortDateString()
			            + "</td><td>"+dt.ToLongTimeString()
			            + "</td><td>"+getFileName(deffile)
			            + "</td><td>"+Sum.ToString()
			            + "</td><td>"+(Sum-Fuseikai).ToString()
			            + "</td><td><img src=res/bar.png width="+(100*(Sum-Fuseikai)/Sum).ToString()+" height=10></td><td>"+ch
			            +"</td></tr>\r\n</table></body></html>";
			try{
				StreamWriter sw = new StreamWriter(htmlPath);
				sw.Write(str);
				sw.Close();
			} catch(Exception exp){
				MessageBox.Show(exp.Message, "成績書き込み時エラー");
			}
		}

		public void deleteSeiseki()
		{
			try{
			  	if(File.Exists(htmlPath)){
				  	File.Delete(htmlPath);
			  	}
			} catch(Exception exp){
			  	MessageBox.Show(exp.Message, "成績ファイル削除エラー");
			} 
		}


		/// <summary>
		/// Builds a standalone page with all questions in a JavaScript array; on load it shows one
		/// random question, shuffles its choices with Rnd, checks answers in the browser and
		/// reloads for the next question.
		/// </summary>
		public string makeJavascript()
		{
			string str ="<!--\r\n";
			          str += "これはMultiQAによって作られたもんです。\r\n";
			          str += "中身は自由に変更してもらって結構です。\r\n";
			          str += "URL ： http://www.quizauthor.example/~author/soft/multiqa.html\r\n";
			          str += "Email ： author@quizauthor.example\r\n";
			          str += "Copyright (C) 2003 Quiz Author. All Rights Reserved.\r\n";
			          str += "-->\r\n";
			          str += "<html><head><title>output</title>\r\n";
			          str += "<link REL=\"stylesheet\" TYPE=\"text/css\" HREF=\"styledef.css\">";
			          str += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\r\n";
			          str += "<script type=\"text/javascript\">\r\n<!--\r\n";
			          str += "//変数の定義\r\n";
			          str += "sum = "+memori.Length+";\r\n";
			          str += "ansnum = 0;\r\n";
			          str += "rows = "+rows+";\r\n";
			          str += "doc = new Array(sum);\r\n";
			          str += "for(i=0;i<sum;i++)\r\n";
			          str += "  doc[i] = new Array(eval(rows+1));\r\n\r\n";
			          str += "//配列の初期化\r\n";
			          for(int i=0;i<memori.Length;i++){
				          for(int j=0;j<rows+1;j++){
					          if(memori[i][j] != null){
						          // Backslashes and double quotes are escaped so each field stays
						          // inside its JavaScript string literal.
						          str += "doc["+i+"]["+j+"] = \"" + memori[i][j].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\";\r\n";
					          }
				          }
			          }
			          str += "\r\n//関数の定義\r\n";
			          str += "function Q(num){\r\n";
			          str += "  str = \"<div>\"+doc[num][0]+\"<br><br>\";\r\n";
			          str += "  if(doc[num][2]!=null){\r\n";
			          str += "    rnd = new Rnd(rows);\r\n";
			          str += "    j = 1;\r\n";
			          str += "    for(i=0;i<rows;i++){\r\n";
			          str += "      a = eval(rnd.next()+1);\r\n";
			          str += "      if(doc[num][a]!=null){\r\n";
			          str += "        if(a==1)\r\n";
			          str += "          ansnum = j;\r\n";
			          str += "        str += \"(\"+j+\") \"+doc[num][a]+\"<br>\";\r\n";
			          str += "        j++;\r\n";
			          str += "      }\r\n";
			          str += "    }\r\n";
			          str += "  }\r\n";
			          str += "  str += \"<br><form name=form onSubmit=\\\"return Input(\"+num+\")\\\">\";\r\n";
			          str += "  str += \"解答欄：<input type=text name=ans>\";\r\n";
			          str += "  str += \" <input type=button value=入力 onclick=Input(\"+num+\")>\";\r\n";
			          str += "  str += \" <input type=button value=解答 onclick=Ans(\"+num+\")>\";\r\n";
			          str += "  str += \" <input type=button value=次の問題 onclick=location.reload()>\";\r\n";
			          str += "  str += \"</form></div>\";\r\n";
			          str += "  document.write(str);\r\n";
			          str += "  window.document.form.ans.value=\"\";\r\n";
			          str += "  window.document.form.ans.focus();\r\n";
			          str += "}\r\n";
			          str += "\r\n";
			          str += "function Ans(value){\r\n";
			          str += "  if(ansnum!=0)\r\n";
			          str += "    window.alert(\"＜答え＞\\n(\"+ansnum+\") \"+doc[value][1]);\r\n";
			          str += "  else\r\n";
			          str += "    window.alert(\"＜答え＞\\n\"+doc[value][1]);\r\n";
			          str += "  location.reload();\r\n";
			          str += "}\r\n";
			          str += "\r\n";
			          str += "function Input(value){\r\n";
			          str += "  if(window.document.form.ans.value==doc[value][1]\r\n";
			          str += "    ||(ansnum!=0&&ansnum==window.document.form.ans.value)){\r\n";
			          str += "    window.alert(\"正解です。\");\r\n";
			          str += "    location.reload();\r\n";
			          str += "  }else\r\n";
			          str += "    window.alert(\"不正解です。\");\r\n";
			          str += "  return false;\r\n";
			          str += "}\r\n";
			          str += "\r\n";
			          // Rnd returns each index from 0 to max-1 once in random order, and null on
			          // the call after max.
			          str += "function Rnd(max){\r\n";
			          str += "  this.num = max;\r\n";
			          str += "  this.array = new Array(max);\r\n";
			          str += "  this.i = 0;\r\n";
			          str += "  this.next = function(){\r\n";
			          str += "    this.i++;\r\n";
			          str += "    if(this.i==eval(this.num+1))\r\n";
			          str += "      return null;\r\n";
			          str += "    while(1){\r\n";
			          str += "      a = Math.floor(Math.random()*max);\r\n";
			          str += "      if(this.array[a]==null){\r\n";
			          str += "        this.array[a]=a;\r\n";
			          str += "        return a;\r\n";
			          str += "      }\r\n";
			          str += "    }\r\n";
			          str += "  }\r\n";
			          str += "}\r\n";
			          str += "//-->\r\n";
			          str += "</script>\r\n";
			          str += "</head><body>\r\n";
			          str += "<script type=\"text/javascript\" language=\"javascript\">Q(Math.floor(Math.random()*sum));</script>\r\n";
			          str += "<a style={font-size:8pt;margin:5px;position:absolute;right:10px;} href=http://www.quizauthor.example/~author/soft/choicer.html>Produced by MultiQA</a>\r\n";
			          str += "</body></html>\r\n";
			return str;
		}
		
		private string getFileName(string str)
		{
		  // Keeps the text after the last backslash or slash, which is the bare file name.
		  return Regex.Match(str, @"[^\\/]*$").ToString();
		}
	}
}
