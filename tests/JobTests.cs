/*
 * Drives each job of the program through Form1's menus, buttons and toolbar. Most bodies run
 * through Ui.Run in a process of their own, where a timer answers modal dialogs and records them
 * as title and text joined by '|'. Ui.Open pre-answers the open dialog with a definition file
 * written by Ui.Def. Ui.Page reads what axWeb holds. Question pages are checked on disk as the
 * definition path plus ".tmp". Score tests delete the shared seiseki.html in the output folder
 * first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Choicer.Tests
{
	// One test for each job of the program, driven through Form1's menus, buttons and toolbar.
	public class JobTests
	{
		/// <summary>
		/// Two questions: a comment line, a question with three choices, a blank line, then a
		/// question whose single answer is 2.
		/// </summary>
		const string Sample = "/* 見本 */\r\n日本の首都は?\r\n東京,大阪,京都\r\n\r\n1+1は?\r\n2\r\n";

		[Fact]
		public void Start_ShowsHomePageWithAnswerControlsOff()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Assert.Equal("MultiQA", f.Text);
				// The main menu has four top-level items.
				Assert.Equal(4, f.Menu.MenuItems.Count);
				Assert.Contains("MultiQA", Ui.Page(f));
				Assert.False(Ui.Get<TextBox>(f, "textBox1").Enabled);
				Assert.False(Ui.Get<Button>(f, "button1").Enabled);
				// No modal dialog opened while the window started.
				Assert.Empty(Ui.Dialogs);
			});
		}

		[Fact]
		public void Start_WithFileArgument_WritesFirstQuestionPage()
		{
			string def = Ui.Def(Sample);
			string exe = Path.Combine(Ui.Dir, "Choicer.exe");
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + def + "\"");
			psi.UseShellExecute = false;
			psi.EnvironmentVariables.Remove("CHOICER_TEST");
			Process p = Process.Start(psi);
			try{
				// Polls up to 300 times at 100 ms, about 30 seconds, for the page file the program
				// writes for the file named on its command line.
				for(int i = 0; i < 300 && !File.Exists(def + ".tmp"); i++) Thread.Sleep(100);
				Assert.Contains("第1問", File.ReadAllText(def + ".tmp"));
			}finally{
				// Kill runs whether or not the assertion passed, so no program is left running.
				p.Kill();
			}
		}

		[Fact]
		public void Open_ShowsFirstQuestionAndTurnsControlsOn()
		{
			Ui.Run(() => {
				string def = Ui.Def(Sample);
				Form1 f = Ui.Start();
				Ui.Open(f, def);
				// The title puts the opened file's name before the program name.
				Assert.Equal("q.def - MultiQA", f.Text);
				Assert.Contains("第1問", File.ReadAllText(def + ".tmp"));
				Assert.Contains("第1問", Ui.Page(f));
				Assert.True(Ui.Get<Button>(f, "button1").Enabled);
			});
		}

		[Fact]
		public void Open_FileWithoutQuestion_ReportsAndTurnsControlsOff()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Open(f, Ui.Def("/* 問題なし */\r\n"));
				// A file with only a comment holds no question, so opening it reports a parse
				// error and leaves the program on its home state.
				Assert.Equal("ファイル解析中にエラーが発生しました|この問題定義ファイルには不適当な部分があります。\r\n内容を確認して下さい。", Ui.Dialogs.Single());
				Assert.False(Ui.Get<Button>(f, "button1").Enabled);
				Assert.Equal("MultiQA", f.Text);
			});
		}

		[Fact]
		public void Answer_WrongByEnterStaysRightMovesOn()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Open(f, Ui.Def("1+1は?\r\n2\r\n"));
				TextBox box = Ui.Get<TextBox>(f, "textBox1");
				box.Text = "3";
				// The protected OnKeyDown is called by reflection to press Enter in the answer
				// box.
				typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(box, new object[]{ new KeyEventArgs(Keys.Enter) });
				// A wrong reply leaves the same question on the page.
				Assert.Equal("残念!|不正解です。", Ui.Dialogs.Single());
				Assert.Contains("第1問", Ui.Page(f));
				// The right reply is accepted with a message and moves on to 第2問.
				Ui.Reply(f, "2");
				Assert.Equal("おめでとう!!!|正解です。", Ui.Dialogs.Last());
				Assert.Contains("第2問", Ui.Page(f));
			});
		}

		[Fact]
		public void ShowAnswer_GivesNumberAndAnswerAndCountsOneMiss()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Open(f, Ui.Def("日本の首都は?\r\n東京,大阪,京都\r\n"));
				// After two clicks on solvebtn the label shows the answer with its choice number,
				// and only one miss is counted.
				Ui.Click(f, "solvebtn");
				Ui.Click(f, "solvebtn");
				// The choice number is captured rather than fixed, and the page must show the same
				// number and text.
				Match m = Regex.Match(Ui.Get<Label>(f, "label1").Text, @"^答え >  \( (\d) \) 東京$");
				Assert.True(m.Success);
				Assert.Contains("( " + m.Groups[1].Value + " ) 東京", Ui.Page(f));
				Assert.Equal(1, Ui.Get<Choice>(f, "choice").Fuseikai);
			});
		}

		[Fact]
		public void Next_InOneRoundOrder_EndsRoundAtLastQuestion()
		{
			Ui.Run(() => {
				string def = Ui.Def(Sample);
				Form1 f = Ui.Start();
				// The mode is picked before opening because opening a file disables the mode menu.
				Ui.Click(f, "RoundOrder");
				Ui.Open(f, def);
				Ui.Click(f, "nextbtn");
				Assert.Contains("第2問 (2問中)", Ui.Page(f));
				Assert.Contains("1+1は?", Ui.Page(f));
				Ui.Click(f, "nextbtn");
				// Stepping past the last question in this mode ends the round. It shows a notice,
				// resets the title, deletes the page file and returns to the home page.
				Assert.Equal("お知らせ|一巡が終わりました。", Ui.Dialogs.Single());
				Assert.Equal("MultiQA", f.Text);
				Assert.False(File.Exists(def + ".tmp"));
				Assert.Contains("MultiQA", Ui.Page(f));
			});
		}

		[Fact]
		public void Mode_MenuChecksToolbarCyclesAndOpenFileLocks()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Click(f, "RoundRnd");
				// RoundRnd sets Mode 6 and unchecks the other mode items.
				Assert.Equal(6, Ui.Get<int>(f, "Mode"));
				Assert.False(Ui.Get<MenuItem>(f, "LessRnd").Checked);
				// The toolbar mode button moves Mode on to 9, which checks LessOrder and unchecks
				// RoundRnd.
				Ui.Tool(f, "toolMode");
				Assert.Equal(9, Ui.Get<int>(f, "Mode"));
				Assert.True(Ui.Get<MenuItem>(f, "LessOrder").Checked);
				Assert.False(Ui.Get<MenuItem>(f, "RoundRnd").Checked);
				Ui.Open(f, Ui.Def(Sample));
				Assert.False(Ui.Get<ToolBarButton>(f, "toolMode").Enabled);
				Assert.False(Ui.Get<MenuItem>(f, "modeMenu").Enabled);
			});
		}

		[Fact]
		public void RateBar_ShowsShareOfRightAnswersAndHides()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Click(f, "LessOrder");
				Ui.Open(f, Ui.Def(Sample));
				// One wrong reply, then one right reply, out of two questions.
				Ui.Reply(f, "大阪");
				Ui.Click(f, "nextbtn");
				Ui.Reply(f, "2");
				PictureBox bar = Ui.Get<PictureBox>(f, "pictureBox1");
				// One right answer out of two gives a bar half the form's width.
				Assert.Equal(f.Width / 2, bar.Width);
				// toolSingle unchecks menuItem11 and shrinks the bar to width 0.
				Ui.Tool(f, "toolSingle");
				Assert.False(Ui.Get<MenuItem>(f, "menuItem11").Checked);
				Assert.Equal(0, bar.Width);
			});
		}

		[Fact]
		public void Score_SavedOnCloseShownAndDeleted()
		{
			Ui.Run(() => {
				File.Delete(Ui.Seiseki);
				Form1 f = Ui.Start();
				Ui.Click(f, "LessOrder");
				Ui.Open(f, Ui.Def(Sample));
				Ui.Reply(f, "東京");
				Ui.Click(f, "menuItem13");
				// After the file name come the questions asked, 1, and the right answers, 1.
				Assert.Contains("</td><td>q.def</td><td>1</td><td>1</td>", File.ReadAllText(Ui.Seiseki));
				Ui.Click(f, "menuItem9");
				Assert.Contains("q.def\t1\t1\t", Ui.Page(f));
				// Answers Yes to the dialog that menuItem10 raises before the score file is
				// deleted.
				Ui.Answer = DialogResult.Yes;
				Ui.Click(f, "menuItem10");
				Assert.False(File.Exists(Ui.Seiseki));
			});
		}

		[Fact]
		public void Close_DeletesPageAndGoesHome()
		{
			Ui.Run(() => {
				string def = Ui.Def(Sample);
				Form1 f = Ui.Start();
				Ui.Open(f, def);
				Ui.Tool(f, "toolclose");
				Assert.False(File.Exists(def + ".tmp"));
				Assert.Contains("MultiQA", Ui.Page(f));
				Assert.False(Ui.Get<Button>(f, "nextbtn").Enabled);
				Assert.Equal("MultiQA", f.Text);
			});
		}

		[Fact]
		public void HomeAndBack_SwitchBetweenHomeAndQuestion()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Open(f, Ui.Def(Sample));
				Ui.Tool(f, "toolhome");
				Assert.Contains("MultiQA", Ui.Page(f));
				Assert.True(Ui.Get<ToolBarButton>(f, "toolback").Enabled);
				Ui.Tool(f, "toolback");
				Assert.Contains("第1問", Ui.Page(f));
			});
		}

		[Fact]
		public void ConvertToHtml_WritesQuizPage()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Tool(f, "toolIE");
				Assert.StartsWith("HTMLに変換できません|", Ui.Dialogs.Single());
				string def = Ui.Def(Sample);
				Ui.Open(f, def);
				string html = def + ".html";
				// The save dialog is pre-answered before htmlbtn opens it.
				Ui.Pick(Ui.Get<FileDialog>(f, "saveFileDialog1"), html);
				Ui.Click(f, "htmlbtn");
				// The page holds the answers as a script array, and doc[1][1] is the second
				// question's answer.
				Assert.Contains("doc[1][1] = \"2\";", File.ReadAllText(html));
			});
		}

		[Fact]
		public void Calendar_OpensAndItsButtonsReturnWhenClosed()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Tool(f, "toolBarButton1");
				Form cal = Application.OpenForms.Cast<Form>().Single(x => x.Text == "カレンダー");
				Assert.IsType<MonthCalendar>(cal.Controls[0]);
				// While the calendar is open, its menu item is disabled.
				Assert.False(Ui.Get<MenuItem>(f, "menuItem15").Enabled);
				cal.Close();
				// Closing the calendar enables its menu item and toolbar button again.
				Assert.True(Ui.Get<MenuItem>(f, "menuItem15").Enabled);
				Assert.True(Ui.Get<ToolBarButton>(f, "toolBarButton1").Enabled);
			});
		}

		[Fact]
		public void Maker_PreviewsSavesOpensAndClosesWithMainWindow()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Click(f, "menuItem16");
				QAmaker qa = Application.OpenForms.OfType<QAmaker>().Single();
				Assert.False(Ui.Get<MenuItem>(f, "menuItem16").Enabled);
				// The text is set with LF ends so the save below must write CRLF to match Sample.
				Ui.Get<TextBox>(qa, "textBox1").Text = Sample.Replace("\r\n", "\n");
				// The first 次へ shows the second question, and 前へ then returns to the first.
				Ui.Click(qa, "nextbtn");
				Assert.Contains("1+1は?", Ui.Page(qa));
				Ui.Click(qa, "prevbtn");
				Assert.Contains("日本の首都は?", Ui.Page(qa));
				string def = Ui.Def("") + ".def";
				Ui.Pick(Ui.Get<FileDialog>(qa, "saveFileDialog1"), def);
				Ui.Click(qa, "savebtn");
				// Saving writes CRLF ends, so the file equals Sample byte for byte.
				Assert.Equal(Sample, File.ReadAllText(def));
				Ui.Get<TextBox>(qa, "textBox1").Text = "";
				Ui.Pick(Ui.Get<FileDialog>(qa, "openFileDialog1"), def);
				Ui.Click(qa, "openbtn");
				Assert.Equal(Sample, Ui.Get<TextBox>(qa, "textBox1").Text);
				string preview = Ui.Get<string>(qa, "tmpPath");
				// Closing the main window also disposes the maker, whose Closed handler deletes
				// the preview file.
				f.Close();
				Assert.True(qa.IsDisposed);
				Assert.False(File.Exists(preview));
			});
		}

		[Fact]
		public void Help_FileIsWhereTheMenuLooks()
		{
			string chm = Path.Combine(Ui.Dir, "res", "MultiQA.CHM");
			// A CHM file begins with the four bytes ITSF.
			Assert.Equal("ITSF", new string(File.ReadAllBytes(chm).Take(4).Select(b => (char)b).ToArray()));
		}

		[Fact]
		public void Version_ShowsNameVersionAndCopyright()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Click(f, "menuItem7");
				string about = Ui.Dialogs.Single();
				Assert.StartsWith("バージョン情報|", about);
				Assert.Contains("MultiQA", about);
				Assert.Contains(typeof(Form1).Assembly.GetName().Version.ToString(), about);
				Assert.Contains("Copyright (C) 2003 Quiz Author. All Rights Reserved.", about);
			});
		}

		[Fact]
		public void Exit_SavesScoreAndEnds()
		{
			Ui.Run(() => {
				File.Delete(Ui.Seiseki);
				string def = Ui.Def(Sample);
				Form1 f = Ui.Start();
				Ui.Open(f, def);
				Ui.Click(f, "solvebtn");
				// Exiting after one solvebtn click disposes the form, deletes the page file and
				// saves a row with one question and no right answers.
				Ui.Click(f, "menuItem5");
				Assert.True(f.IsDisposed);
				Assert.False(File.Exists(def + ".tmp"));
				Assert.Contains("<td>q.def</td><td>1</td><td>0</td>", File.ReadAllText(Ui.Seiseki));
			});
		}

		[Fact]
		public void Drop_AcceptsFileAndShowsItsPath()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				// A drag that carries one file path and allows Copy or Move.
				DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[]{ "/tmp/q.def" }),
					0, 0, 0, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
				System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				typeof(Control).GetMethod("OnDragEnter", flags).Invoke(f, new object[]{ e });
				Assert.Equal(DragDropEffects.Copy, e.Effect);
				typeof(Control).GetMethod("OnDragDrop", flags).Invoke(f, new object[]{ e });
				// The drop shows the path in a dialog with an empty title.
				Assert.Equal("|/tmp/q.def", Ui.Dialogs.Single());
			});
		}

		[Fact]
		public void SecondStart_IsRefusedAndOpensNothing()
		{
			Ui.Run(() => {
				// Ui.Run passes the quoted definition path as the child's command line, so index 1
				// is that path.
				string def = Environment.GetCommandLineArgs()[1];
				ManualResetEvent held = new ManualResetEvent(false), done = new ManualResetEvent(false);
				// This thread stands for the first instance, holding the mutex while the second loads.
				new Thread(() => {
					Mutex m = new Mutex(false, "MultiQA");
					m.WaitOne();
					held.Set();
					done.WaitOne();
					m.ReleaseMutex();
				}).Start();
				held.WaitOne();
				// OnLoad runs on a new Form1 while the MultiQA mutex is held elsewhere, so the
				// program sees another instance running.
				typeof(Form).GetMethod("OnLoad", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(new Form1(), new object[]{ EventArgs.Empty });
				// Lets the holder thread release the mutex once the refused load has returned.
				done.Set();
				Assert.Equal("MultiQA|多重起動はできません。", Ui.Dialogs.Single());
				Assert.False(File.Exists(def + ".tmp"));
			}, "\"" + Ui.Def(Sample) + "\"");
		}
	}
}
