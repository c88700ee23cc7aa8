/*
 * Checks the rules the jobs rest on: how definition text is parsed, how each mode orders questions
 * and ends a round, which replies count as right, and how score rows are written. They also check
 * how the maker's preview steps through questions. Choice objects are built directly, and Ui.Run
 * is used only where a Form1 or a modal dialog is involved.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Choicer.Tests
{
	// The rules that the jobs rest on: parsing, the modes, the accepted answers, the score and the
	// maker's preview.
	public class RuleTests
	{
		/// <summary>
		/// Builds a Choice from definition text and a mode number; modes 5, 6, 9 and 10 are used
		/// below.
		/// </summary>
		static Choice Make(string text, int mode)
		{
			return new Choice(text, "/tmp/x/q.def.tmp", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), mode);
		}

		[Fact]
		public void Parse_DropsCommentsBlankLinesAndEmptyFieldsIntoExportedData()
		{
			// The comment line, blank lines and empty fields are dropped, and a quote is escaped.
			// #{conma} becomes a comma, leaving two questions.
			string js = Make("/* a */\r\n\r\nQ\"1\r\nA,,B,\r\n\r\n\r\nQ,2\r\nX#{conma}Y\r\n", 5).makeJavascript();
			Assert.Contains("sum = 2;", js);
			Assert.Contains("doc[0][0] = \"Q\\\"1\";\r\ndoc[0][1] = \"A\";\r\ndoc[0][2] = \"B\";\r\ndoc[1][0] = \"Q,2\";\r\ndoc[1][1] = \"X,Y\";\r\n\r\n", js);
			Exception e = Assert.Throws<Exception>(() => Make("/* a */\r\n", 5));
			Assert.StartsWith("この問題定義ファイルには不適当な部分があります。", e.Message);
		}

		[Fact]
		public void Modes_WrapEndOrVisitEachOnce()
		{
			string three = "A\r\n1\r\nB\r\n2\r\nC\r\n3\r\n";
			Choice inOrder = Make(three, 9);
			Choice round = Make(three, 10);
			Choice roundRnd = Make(three, 6);
			Choice rnd = Make(three, 5);
			int[] seen = new int[3];
			// Over three questions, mode 9 wraps back to the first and modes 10 and 6 end after
			// the third, with mode 6 visiting each question once. Mode 5 has not ended after four
			// pages.
			for(int i = 0; i < 4; i++){
				inOrder.makeHtml();
				Assert.Equal(i % 3, inOrder.Now);
				if(i < 3){
					round.makeHtml();
					Assert.Equal(i == 2, round.EndQuestion);
					roundRnd.makeHtml();
					roundRnd.Sum++;
					seen[roundRnd.Now]++;
					Assert.Equal(i == 2, roundRnd.EndQuestion);
				}
				rnd.makeHtml();
			}
			Assert.Equal(new int[]{ 1, 1, 1 }, seen);
			Assert.False(inOrder.EndQuestion || rnd.EndQuestion);
		}

		[Fact]
		public void Equal_AcceptsTextNumberAndWideDigitsAndCountsOneMiss()
		{
			Ui.Run(() => {
				Choice c = Make("Q\r\n東京,大阪,京都\r\n", 5);
				c.makeHtml();
				// A reply counts as right as the answer text with spaces ignored, as the choice
				// number, or as that number in full-width digits with spaces around it.
				Assert.True(c.Equal("東 京"));
				Assert.True(c.Equal(c.kotae.ToString()));
				Assert.True(c.Equal("　" + (char)('０' + c.kotae) + " "));
				// With Gone cleared, the two wrong replies below still count as one miss.
				c.Gone = false;
				Assert.False(c.Equal("名古屋"));
				Assert.False(c.Equal(((c.kotae % 3) + 1).ToString()));
				Assert.Equal(1, c.Fuseikai);
				Choice plain = Make("Q\r\n東京\r\n", 5);
				plain.makeHtml();
				// A question with only one answer does not accept a choice number.
				plain.kotae = 1;
				Assert.False(plain.Equal("1"));
			});
		}

		[Fact]
		public void Score_AppendsRowsWithFileNameRateAndMode()
		{
			Choice c = Make("Q\r\n1\r\n", 6);
			c.Sum = 10;
			c.Fuseikai = 3;
			c.makeSeisekiFile();
			c.addSeiseki();
			c.addSeiseki();
			string html = File.ReadAllText(c.htmlPath);
			// Sum 10 with 3 misses gives 7 right and a bar 70 wide, and mode 6 is written as RR.
			// Each addSeiseki call adds one row, and the table stays closed at the end.
			Assert.Equal(2, Regex.Matches(html, "</td><td>q.def</td><td>10</td><td>7</td><td><img src=res/bar.png width=70 height=10></td><td>RR</td></tr>").Count);
			Assert.EndsWith("</tr>\r\n</table></body></html>", html);
		}

		[Fact]
		public void RateBar_InOneRoundSplitsWidthByQuestions()
		{
			Ui.Run(() => {
				Form1 f = Ui.Start();
				Ui.Click(f, "RoundOrder");
				Ui.Open(f, Ui.Def("A\r\n1\r\nB\r\n2\r\n"));
				// One miss out of two questions makes pictureBox2 half the form wide, flush with
				// its right edge, while pictureBox1 stays at width 0.
				Ui.Reply(f, "9");
				PictureBox red = Ui.Get<PictureBox>(f, "pictureBox2");
				Assert.Equal(0, Ui.Get<PictureBox>(f, "pictureBox1").Width);
				Assert.Equal(f.Width / 2, red.Width);
				Assert.Equal(f.Width - red.Width, red.Left);
			});
		}

		[Fact]
		public void MakerPreview_StepsBothWaysAndWraps()
		{
			Memori m = new Memori("A\r\n1,2\r\nB\r\n3\r\n");
			// Stepping back from the first question wraps to the last one.
			m.Nexti(-1);
			Assert.StartsWith("<html>", m.makeHtml());
			// makeHtml called twice gives the same question, so only Nexti moves the preview.
			Assert.Contains("第2問<br>\r\nB\r\n", m.makeHtml());
			m.Nexti(1);
			string page = m.makeHtml();
			Assert.Contains("第1問<br>\r\nA\r\n", page);
			// Two choices give two numbered markers on the page.
			Assert.Equal(2, Regex.Matches(page, @" \( \d \) ").Count);
		}
	}
}
