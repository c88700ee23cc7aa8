/*
 * Parses text into records of a prompt line plus a comma-separated line of entries, and renders
 * one record at a time as an HTML page listing its entries in random order. The constructor runs
 * Split to fill memori, makeHtml renders the record at Now, and Nexti moves Now with wraparound.
 */
using System;
using System.Text.RegularExpressions;

namespace Choicer
{
    public class Memori{
        private string Text;
        /// <summary>
        /// One row per record: slot 0 holds the prompt, slots 1 to 5 the entries, and unfilled
        /// slots stay null.
        /// </summary>
        public string[][] memori;
        private int cols;
        private int rows;
        public int Now;
        Random r2;
        /// <summary>
        /// Marks which entry slots makeHtml has drawn, indexed by slot minus one.
        /// </summary>
        int[] check;

        public Memori(string str)
        {
            Now = 0;
            Text = str;
            rows = 5;
            r2 = new Random();
            check = new int[rows];
            Split();
        }

        private void Split()
        {
            Regex r1 = new Regex(@"/\*[^*]*[^/]*\*/");// Removes /* */ comments.
            Regex r2 = new Regex(@"(\r\n\r\n|,\r\n)");
            Regex r3 = new Regex(@",,");
            Regex r4 = new Regex(@"^\r\n");
            Regex r5 = new Regex(@"\n");

            Text = r1.Replace(Text, "");

            // Repeats until nothing changes, since one pass can leave new blank lines or ",\r\n"
            // pairs.
            while( Text != r2.Replace(Text,"\r\n"))
            {
                Text = r2.Replace(Text, "\r\n");
            }
            while (Text != r3.Replace(Text, ","))
            {
                Text = r3.Replace(Text, ",");
            }
            Text = r4.Replace(Text, "");

            // Each record spans two lines, so "Q\r\nA,B\r\nQ2\r\nC,D" has 3 newlines, giving
            // (3+1)/2 = 2 records.
            cols = (r5.Matches(Text).Count + 1) / 2;
            memori = new string[cols][];
            for (int i = 0; i < cols; i++)
                memori[i] = new string[rows + 1];

            int cur = 0, start = 0, q = 0, slot = 0;
            for( ;cur<Text.Length;cur++)
            {
                if (Text[cur].CompareTo('\n') == 0)
                {
                    // cur - 1 drops the '\r', so "Q1\r\n" stores "Q1".
                    memori[q][slot] = Text.Substring(start, cur - 1 - start);
                    start = cur + 1;
                    slot++;
                    cur++;
                    // Each comma closes one entry, and the next newline or the end of the text
                    // closes the last entry and the record.
                    for (; cur < Text.Length; cur++)
                        if (Text[cur].CompareTo('\n') == 0 || cur == Text.Length-1)
                        {
                            memori[q][slot] = Text.Substring(start, cur + 1 - start);
                            memori[q][slot] = memori[q][slot].Replace("\r\n", "").Replace("#{conma}", ",");
                            start = cur + 1;
                            q++;
                            slot = 0;
                            break;
                        }
                        else if (Text[cur].CompareTo(',') == 0)
                        {
                            memori[q][slot] = Text.Substring(start, cur - start).Replace("#{conma}",",");
                            start = cur +1;
                            slot++;
                            // Keeps slot at 5, so entries past the fifth overwrite slot 5.
                            if (slot > rows) slot--;
                        }

                }

            }
            

        }


        public string makeHtml()
        {
            string str;

            int r;
            for (int i=0; i < rows; i++) check[i] = 0;


            str = "<html>\r\n<head>\r\n";
            str += "<link REL=\"stylesheet\" TYPE=\"text/css\" HREF=\"styledef.css\">\r\n";
            str += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=shift-jis\">\r\n";
            str += "</head>\r\n<body>";
            

            if (memori.Length > 0)
            {
                
                int ch, cnt;
                str = str + "第" + (Now + 1) + "問<br>\r\n" + memori[Now][0].Replace("\r\n", "") + "\r\n<br><br>\r\n";

                ch = 0; cnt = 0;
                while (cnt < rows)
                {
                    // Rows have 6 slots, so this draws 1 to 5, and the loop runs until each of the
                    // five slots is drawn once, giving a random order.
                    r = r2.Next(memori[Now].Length - 1) + 1;
                
                    if (check[r-1]==0)
                    {
                        check[r-1] = 1;
                        cnt++;
                        
                        // Null slots are skipped, and nothing is listed unless slot 2 holds an
                        // entry; ch numbers the shown entries without gaps.
                        if (memori[Now][r] != null && memori[Now][2] != null)
                        {
                            ch++;
                            str += " ( " + ch + " ) " + memori[Now][r] + "<br>";
                        }
                       
                    }
                }


            }
            
            str += "</body></html>";


            return str;
        }
        /// <summary>
        /// With cols = 3, stepping forward from 2 gives 0, and stepping back from 0 gives 2; zero
        /// counts as back.
        /// </summary>
        public void Nexti(int next)
        {
            if (next>0)
            {
                Now++;
                if (Now == cols)
                {
                    Now = 0;
                }

            }else
            {
                Now--;

                if (Now < 0)
                {
                    Now = cols - 1;
                }
            }
        }

    }
}
