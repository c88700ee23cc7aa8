/*
 * Runs a quiz from a question definition file. The form reads the whole file into a string and
 * passes it to Choice with a temp page path, the scores page path and the current Mode. It writes
 * the HTML that Choice makes to the temp page and shows it in the embedded browser. Answers typed
 * in textBox1 are checked by choice.Equal, and the form-wide Sum together with choice.Gone,
 * choice.Fuseikai and choice.Sum drive the score bars drawn by showSeiseki. Mode can only be
 * changed while no file is open, because StartCtrl disables the mode controls and closeChoice
 * enables them again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;

using System.Text.RegularExpressions;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Reflection;



namespace Choicer
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the four mode handlers to 5 (endless random), 9 (endless defined order), 6 (one
		/// round random) or 10 (one round defined order). Choice receives it when a file opens, and
		/// nextbtn_Click and showSeiseki test 5 and 9 to tell the endless modes from the one-round
		/// modes.
		/// </summary>
		private int Mode=5;
		/// <summary>
		/// Form-level answer total, used as the denominator of the endless-mode rate; only
		/// closeChoice sets it back to zero.
		/// </summary>
		private int Sum=0;    //解答回数
    /// <summary>
    /// Bar images read from embedded resources in myinit: getmap backs the left bar and outmap the
    /// right one.
    /// </summary>
    private Bitmap outmap;
    private Bitmap getmap;
    /// <summary>
    /// Full bar length in pixels, taken from the form's Width at startup and after each resize.
    /// </summary>
    private int defWidth;
    /// <summary>
    /// Original background of pictureBox1, put back on both bars by closeSeiseki.
    /// </summary>
    private Image bg;
    private QAmaker qa;
    /// <summary>
    /// Startup folder, the base for the home page, the scores page and the help file.
    /// </summary>
    private string current;
    /// <summary>
    /// Scores page beside the executable: makeSeisekiHTML creates it when missing, menuItem10_Click
    /// deletes it, and Choice receives its path.
    /// </summary>
    private string htmlPath;
    private string homepage;
    private Mutex mutex;

    /// <summary>
    /// Null whenever no file is open; the answer, reveal and next handlers dereference it and are
    /// reachable only while StartCtrl has their buttons enabled.
    /// </summary>
    private Choice choice;
    private string Question;
    /// <summary>
    /// Temp page holding the current question, the source path plus ".tmp"; set to null by
    /// closeChoice.
    /// </summary>
    private string filePath;

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuItem4;
    private System.Windows.Forms.MenuItem menuItem5;
    private System.Windows.Forms.MenuItem menuItem6;
    private System.Windows.Forms.MenuItem menuItem7;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private AxSHDocVw.AxWebBrowser axWeb;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem menuItem8;
    private System.Windows.Forms.MenuItem menuItem9;
    private System.Windows.Forms.MenuItem menuItem10;
    private System.Windows.Forms.MenuItem menuItem11;
    private System.Windows.Forms.MenuItem menuItem12;
    private System.Windows.Forms.MenuItem htmlbtn;
    private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    private System.Windows.Forms.ToolBar toolBar1;
    private System.Windows.Forms.ToolBarButton toolOpen;
    private System.Windows.Forms.ToolBarButton toolSingle;
    private System.Windows.Forms.ToolBarButton toolSet;
    private System.Windows.Forms.ToolBarButton toolBarButton5;
    private System.Windows.Forms.ToolBarButton toolIE;
    private System.Windows.Forms.ToolBarButton toolback;
    private System.Windows.Forms.ToolBarButton toolhome;
    private System.Windows.Forms.MenuItem menuItem13;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.ToolBarButton toolBarButton2;
    private System.Windows.Forms.ToolBarButton toolclose;
    private System.Windows.Forms.MenuItem menuItem14;
    private System.Windows.Forms.MenuItem menuItem15;
    private System.Windows.Forms.ToolBarButton toolBarButton1;
    private System.Windows.Forms.MenuItem menuItem16;
    private System.Windows.Forms.ToolBarButton toolBarButton3;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.MenuItem menuItem17;
    private System.Windows.Forms.MenuItem menuItem18;
    private System.Windows.Forms.MenuItem LessRnd;
    private System.Windows.Forms.MenuItem LessOrder;
    private System.Windows.Forms.MenuItem RoundOrder;
    private System.Windows.Forms.MenuItem modeMenu;
    private System.Windows.Forms.MenuItem Round;
    private System.Windows.Forms.MenuItem RoundRnd;
    private System.Windows.Forms.ToolBarButton toolMode;
    private System.Windows.Forms.ToolBarButton toolBarButton4;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Button solvebtn;
    private System.Windows.Forms.Button nextbtn;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Shared placeholder passed by ref for the optional arguments of every Navigate call.
    /// </summary>
    object o = null;

		public Form1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
      myinit();
		}

    protected override void Dispose( bool disposing )
		{
      // closeChoice runs before the components are disposed, so the quit menu, which calls Dispose
      // directly, still deletes the temp page and saves scores.
      closeChoice();
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

    #region Windows フォーム デザイナで生成されたコード
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.menuItem13 = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItem11 = new System.Windows.Forms.MenuItem();
      this.menuItem9 = new System.Windows.Forms.MenuItem();
      this.menuItem10 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItem17 = new System.Windows.Forms.MenuItem();
      this.modeMenu = new System.Windows.Forms.MenuItem();
      this.menuItem18 = new System.Windows.Forms.MenuItem();
      this.LessRnd = new System.Windows.Forms.MenuItem();
      this.LessOrder = new System.Windows.Forms.MenuItem();
      this.Round = new System.Windows.Forms.MenuItem();
      this.RoundRnd = new System.Windows.Forms.MenuItem();
      this.RoundOrder = new System.Windows.Forms.MenuItem();
      this.menuItem12 = new System.Windows.Forms.MenuItem();
      this.htmlbtn = new System.Windows.Forms.MenuItem();
      this.menuItem15 = new System.Windows.Forms.MenuItem();
      this.menuItem16 = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItem14 = new System.Windows.Forms.MenuItem();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.axWeb = new AxSHDocVw.AxWebBrowser();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
      this.toolBar1 = new System.Windows.Forms.ToolBar();
      this.toolOpen = new System.Windows.Forms.ToolBarButton();
      this.toolclose = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
      this.toolback = new System.Windows.Forms.ToolBarButton();
      this.toolhome = new System.Windows.Forms.ToolBarButton();
      this.toolSingle = new System.Windows.Forms.ToolBarButton();
      this.toolSet = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
      this.toolMode = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
      this.toolIE = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.button1 = new System.Windows.Forms.Button();
      this.solvebtn = new System.Windows.Forms.Button();
      this.nextbtn = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.axWeb)).BeginInit();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItem1,
                                                                              this.menuItem17,
                                                                              this.menuItem12,
                                                                              this.menuItem2});
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 0;
      this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItem4,
                                                                              this.menuItem13,
                                                                              this.menuItem8,
                                                                              this.menuItem3,
                                                                              this.menuItem6,
                                                                              this.menuItem5});
      this.menuItem1.Text = "ファイル(&F)";
      // 
      // menuItem4
      // 
      this.menuItem4.Index = 0;
      this.menuItem4.Text = "開く(&O)";
      this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
      // 
      // menuItem13
      // 
      this.menuItem13.Enabled = false;
      this.menuItem13.Index = 1;
      this.menuItem13.Text = "閉じる(&C)";
      this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
      // 
      // menuItem8
      // 
      this.menuItem8.Index = 2;
      this.menuItem8.Text = "-";
      // 
      // menuItem3
      // 
      this.menuItem3.Index = 3;
      this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItem11,
                                                                              this.menuItem9,
                                                                              this.menuItem10});
      this.menuItem3.Text = "成績表(&A)";
      // 
      // menuItem11
      // 
      this.menuItem11.Checked = true;
      this.menuItem11.Index = 0;
      this.menuItem11.Text = "正解率を表示する(&N)";
      this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
      // 
      // menuItem9
      // 
      this.menuItem9.Index = 1;
      this.menuItem9.Text = "成績の表示(&S)";
      this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click_1);
      // 
      // menuItem10
      // 
      this.menuItem10.Index = 2;
      this.menuItem10.Text = "成績の初期化(&D)";
      this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
      // 
      // menuItem6
      // 
      this.menuItem6.Index = 4;
      this.menuItem6.Text = "-";
      // 
      // menuItem5
      // 
      this.menuItem5.Index = 5;
      this.menuItem5.Text = "終了(&Q)";
      this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
      // 
      // menuItem17
      // 
      this.menuItem17.Index = 1;
      this.menuItem17.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                               this.modeMenu});
      this.menuItem17.Text = "モード(&M)";
      // 
      // modeMenu
      // 
      this.modeMenu.Index = 0;
      this.modeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                             this.menuItem18,
                                                                             this.Round});
      this.modeMenu.Text = "出題モード(&Q)";
      // 
      // menuItem18
      // 
      this.menuItem18.Index = 0;
      this.menuItem18.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                               this.LessRnd,
                                                                               this.LessOrder});
      this.menuItem18.Text = "エンドレス(&L)";
      // 
      // LessRnd
      // 
      this.LessRnd.Checked = true;
      this.LessRnd.Index = 0;
      this.LessRnd.Text = "ランダム出題(&R)";
      this.LessRnd.Click += new System.EventHandler(this.LessRnd_Click);
      // 
      // LessOrder
      // 
      this.LessOrder.Index = 1;
      this.LessOrder.Text = "定義順出題(&O)";
      this.LessOrder.Click += new System.EventHandler(this.LessOrder_Click);
      // 
      // Round
      // 
      this.Round.Index = 1;
      this.Round.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                          this.RoundRnd,
                                                                          this.RoundOrder});
      this.Round.Text = "一巡(&R)";
      // 
      // RoundRnd
      // 
      this.RoundRnd.Index = 0;
      this.RoundRnd.Text = "ランダム出題(&R)";
      this.RoundRnd.Click += new System.EventHandler(this.RoundRnd_Click);
      // 
      // RoundOrder
      // 
      this.RoundOrder.Index = 1;
      this.RoundOrder.Text = "定義順出題(&O)";
      this.RoundOrder.Click += new System.EventHandler(this.RoundOrder_Click);
      // 
      // menuItem12
      // 
      this.menuItem12.Index = 2;
      this.menuItem12.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                               this.htmlbtn,
                                                                               this.menuItem15,
                                                                               this.menuItem16});
      this.menuItem12.Text = "ツール(&T)";
      // 
      // htmlbtn
      // 
      this.htmlbtn.Enabled = false;
      this.htmlbtn.Index = 0;
      this.htmlbtn.Text = "HTMLに変換(&H)";
      this.htmlbtn.Click += new System.EventHandler(this.htmlbtn_Click);
      // 
      // menuItem15
      // 
      this.menuItem15.Index = 1;
      this.menuItem15.Text = "カレンダー(&C)";
      this.menuItem15.Click += new System.EventHandler(this.menuItem15_Click);
      // 
      // menuItem16
      // 
      this.menuItem16.Index = 2;
      this.menuItem16.Text = "QAmakerの起動(&P)";
      this.menuItem16.Click += new System.EventHandler(this.menuItem16_Click);
      // 
      // menuItem2
      // 
      this.menuItem2.Index = 3;
      this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItem14,
                                                                              this.menuItem7});
      this.menuItem2.Text = "ヘルプ(&H)";
      // 
      // menuItem14
      // 
      this.menuItem14.Index = 0;
      this.menuItem14.Text = "トピックの検索(&S)";
      this.menuItem14.Click += new System.EventHandler(this.menuItem14_Click);
      // 
      // menuItem7
      // 
      this.menuItem7.Index = 1;
      this.menuItem7.Text = "バージョン情報(&A)";
      this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.Filter = "問題定義ファイル (*.def;*.csv)|*.def;*.csv|すべてのファイル (*.*)|*.*";
      // 
      // axWeb
      // 
      this.axWeb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.axWeb.Enabled = true;
      this.axWeb.Location = new System.Drawing.Point(0, 25);
      this.axWeb.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWeb.OcxState")));
      this.axWeb.Size = new System.Drawing.Size(574, 230);
      this.axWeb.TabIndex = 10;
      this.axWeb.TabStop = false;
      // 
      // textBox1
      // 
      this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.textBox1.Enabled = false;
      this.textBox1.ImeMode = System.Windows.Forms.ImeMode.On;
      this.textBox1.Location = new System.Drawing.Point(65, 267);
      this.textBox1.Name = "textBox1";
      this.textBox1.Size = new System.Drawing.Size(222, 19);
      this.textBox1.TabIndex = 0;
      this.textBox1.Text = "";
      // 
      // saveFileDialog1
      // 
      this.saveFileDialog1.DefaultExt = "html";
      this.saveFileDialog1.Filter = "htmlファイル (*.html)|*.html|すべてのファイル (*.*)|*.*";
      this.saveFileDialog1.Title = "htmlを出力";
      // 
      // toolBar1
      // 
      this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                this.toolOpen,
                                                                                this.toolclose,
                                                                                this.toolBarButton2,
                                                                                this.toolback,
                                                                                this.toolhome,
                                                                                this.toolSingle,
                                                                                this.toolSet,
                                                                                this.toolBarButton5,
                                                                                this.toolMode,
                                                                                this.toolBarButton4,
                                                                                this.toolIE,
                                                                                this.toolBarButton1,
                                                                                this.toolBarButton3});
      this.toolBar1.Divider = false;
      this.toolBar1.DropDownArrows = true;
      this.toolBar1.ImageList = this.imageList1;
      this.toolBar1.Location = new System.Drawing.Point(0, 0);
      this.toolBar1.Name = "toolBar1";
      this.toolBar1.ShowToolTips = true;
      this.toolBar1.Size = new System.Drawing.Size(575, 26);
      this.toolBar1.TabIndex = 11;
      this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
      // 
      // toolOpen
      // 
      this.toolOpen.ImageIndex = 0;
      this.toolOpen.ToolTipText = "問題定義ファイルを開く。";
      // 
      // toolclose
      // 
      this.toolclose.Enabled = false;
      this.toolclose.ImageIndex = 7;
      this.toolclose.ToolTipText = "問題定義ファイルを閉じる。";
      // 
      // toolBarButton2
      // 
      this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolback
      // 
      this.toolback.Enabled = false;
      this.toolback.ImageIndex = 4;
      this.toolback.ToolTipText = "戻る。";
      // 
      // toolhome
      // 
      this.toolhome.ImageIndex = 5;
      this.toolhome.ToolTipText = "ホームページを開く。";
      // 
      // toolSingle
      // 
      this.toolSingle.ImageIndex = 1;
      this.toolSingle.Pushed = true;
      this.toolSingle.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.toolSingle.ToolTipText = "正解率を表示しない。";
      // 
      // toolSet
      // 
      this.toolSet.ImageIndex = 2;
      this.toolSet.ToolTipText = "全ての成績を表示する。";
      // 
      // toolBarButton5
      // 
      this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolMode
      // 
      this.toolMode.ImageIndex = 10;
      this.toolMode.ToolTipText = "問題の出題方法を変える。現在はエンドレスランダムモード。";
      // 
      // toolBarButton4
      // 
      this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolIE
      // 
      this.toolIE.Enabled = false;
      this.toolIE.ImageIndex = 3;
      this.toolIE.ToolTipText = "現在の問題定義ファイルをHTMLに変換する。";
      // 
      // toolBarButton1
      // 
      this.toolBarButton1.ImageIndex = 8;
      this.toolBarButton1.ToolTipText = "カレンダーを表示する。";
      // 
      // toolBarButton3
      // 
      this.toolBarButton3.ImageIndex = 9;
      this.toolBarButton3.ToolTipText = "QAmakerを起動する。";
      // 
      // imageList1
      // 
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
      this.pictureBox1.Location = new System.Drawing.Point(0, 253);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(0, 5);
      this.pictureBox1.TabIndex = 14;
      this.pictureBox1.TabStop = false;
      // 
      // pictureBox2
      // 
      this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
      this.pictureBox2.Location = new System.Drawing.Point(583, 253);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(0, 5);
      this.pictureBox2.TabIndex = 15;
      this.pictureBox2.TabStop = false;
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
      this.label1.Location = new System.Drawing.Point(9, 292);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(558, 23);
      this.label1.TabIndex = 16;
      // 
      // label2
      // 
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label2.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
      this.label2.Location = new System.Drawing.Point(9, 267);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(53, 21);
      this.label2.TabIndex = 17;
      this.label2.Text = "解答欄";
      // 
      // button1
      // 
      this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.button1.Enabled = false;
      this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.button1.Location = new System.Drawing.Point(296, 264);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(74, 23);
      this.button1.TabIndex = 1;
      this.button1.Text = "入力";
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // solvebtn
      // 
      this.solvebtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.solvebtn.Enabled = false;
      this.solvebtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.solvebtn.Location = new System.Drawing.Point(376, 264);
      this.solvebtn.Name = "solvebtn";
      this.solvebtn.TabIndex = 2;
      this.solvebtn.Text = "解答";
      this.solvebtn.Click += new System.EventHandler(this.solvebtn_Click);
      // 
      // nextbtn
      // 
      this.nextbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.nextbtn.Enabled = false;
      this.nextbtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.nextbtn.Location = new System.Drawing.Point(456, 264);
      this.nextbtn.Name = "nextbtn";
      this.nextbtn.TabIndex = 3;
      this.nextbtn.Text = "次の問題";
      this.nextbtn.Click += new System.EventHandler(this.nextbtn_Click);
      // 
      // Form1
      // 
      this.AllowDrop = true;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
      this.ClientSize = new System.Drawing.Size(575, 315);
      this.Controls.Add(this.nextbtn);
      this.Controls.Add(this.solvebtn);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.toolBar1);
      this.Controls.Add(this.textBox1);
      this.Controls.Add(this.axWeb);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Menu = this.mainMenu1;
      this.Name = "Form1";
      this.Text = "MultiQA";
      ((System.ComponentModel.ISupportInitialize)(this.axWeb)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		/// <summary>
		/// Any exception, for example a resource name that does not match, is shown in a message
		/// box, and the steps after the failing one are skipped.
		/// </summary>
		private void myinit()
		{
      try{
        Mode=5;
        Assembly myassem = Assembly.GetExecutingAssembly();
        getmap  = new Bitmap(myassem.GetManifestResourceStream("Choicer.icon.get.bmp"));
        outmap = new Bitmap(myassem.GetManifestResourceStream("Choicer.icon.out.bmp"));
        current = Application.StartupPath;
        homepage = current + @"\res\home.html";
        htmlPath = current + @"\seiseki.html";
        bg = pictureBox1.BackgroundImage;
        defWidth = Width;
        toolMode.ToolTipText = "問題の出題方法を変える。\r\n現在はエンドレスランダムモード。";

        textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
        DragEnter += new DragEventHandler(this.Form1_DragEnter);
        DragDrop += new DragEventHandler(this.Form1_DragDrop);
        // The home page starts loading before the form is shown; Load, hooked below, runs later,
        // when the form is first displayed.
        axWeb.Navigate(homepage,ref o,ref o,ref o,ref o);
        Load += new EventHandler(this.Form1_Load);
        Click += new EventHandler(this.Form1_Click);
        SizeChanged += new EventHandler(this.Form1_SizeChanged);
        Closing += new CancelEventHandler(this.Form1_Closing);
      }catch(Exception e){
        MessageBox.Show(e.Message,"初期化エラー");
      }
		}
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
    //終了
		  this.Dispose();
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
    //バージョン情報
      About aboutDia = new About();
      aboutDia.ShowDialog();
		}

    //定義ファイルをオープンする
    private void openChoice(string fName){
    try{
      // Closing an open quiz saves its scores and clears filePath first; the next check deletes
      // any temp page that is still recorded.
      if(choice!=null)closeChoice();
      if(filePath!=null)
        if(File.Exists(filePath))File.Delete(filePath);
      // For example, "C:\q\test.def" gives the temp page "C:\q\test.def.tmp" in the same folder.
      filePath = fName + ".tmp";
      string title = fName;
      // Keeps only the text after the last backslash or slash, so the title shows the bare file name.
      Regex myreg = new Regex(@"[^\\/]*$");
      title = myreg.Match(title).ToString() + " - MultiQA";
      Text = title;
      // Encoding.Default is the system ANSI code page, so definition files are read as that
      // encoding.
      StreamReader objStream = new StreamReader(fName, Encoding.Default);
      Question = objStream.ReadToEnd();
      objStream.Close();
      // Controls are enabled before Choice is built; if the constructor throws, the catch calls
      // closeChoice, which disables them again.
      StartCtrl();
      choice = new Choice(Question, filePath, htmlPath,Mode);
      WriteFile(filePath, choice.makeHtml());
      axWeb.Navigate(filePath, ref o, ref o, ref o, ref o);
      textBox1.Focus();
    }
    catch(Exception e){
      // Covers read, parse and write failures alike.
      MessageBox.Show(e.Message, "ファイル解析中にエラーが発生しました");
      closeChoice();
    }
  }//openChoiceそのいち
    
   //ファイル書き込み
    private void WriteFile(string FileName,string Data){
    	// Overwrites the file with ANSI encoding; the rethrow leaves error handling to the caller.
    	try	{
  		  StreamWriter outfile = new StreamWriter(FileName,false,Encoding.Default);
  		  outfile.Write(Data);
  		  outfile.Close();
		}
		catch
		{
			throw;
		}
	}//WriteFileここまで

    //問題定義ファイルを開いた時のコントローラ
    private void StartCtrl(){
      // Mode selection is locked while a file is open, so Mode stays equal to the value Choice was
      // built with.
      toolMode.Enabled=false;
      modeMenu.Enabled=false;
      toolback.Enabled=false;
      htmlbtn.Enabled = true;
      button1.Enabled = true;
      textBox1.Enabled = true;
      nextbtn.Enabled = true;
      solvebtn.Enabled = true;
      label1.Enabled = true;
      toolIE.Enabled =true;
      menuItem13.Enabled=true;
      toolclose.Enabled=true;
    }//StartCtrlここまで
    
  
		private void menuItem4_Click(object sender, System.EventArgs e)
    {
    //開く
      if ( openFileDialog1.ShowDialog() == DialogResult.OK ){ 
        openChoice(openFileDialog1.FileName);
      }
		}

    /// <summary>
    /// Only the first reveal of a question counts: it sets Gone and adds one wrong answer to both
    /// totals. Later clicks only show the answer again.
    /// </summary>
    private void solvebtn_Click(object sender, System.EventArgs e)
    {
    //解答
      if (!choice.Gone){
        choice.Gone = true;
        choice.Fuseikai++;
        Sum++;
      }
      label1.Text = "答え > " + choice.getSolve();
      if(menuItem11.Checked) showSeiseki();
    }

    private void nextbtn_Click(object sender, System.EventArgs e)
    {
    //次の問題
      if(Mode == 5 || Mode == 9){
        if (choice.Gone) choice.Sum++;
        choice.Gone = false;
      }else{
      // In one-round modes every question counts. A question skipped while not Gone adds one wrong
      // answer, so Sum and Fuseikai each go up by one.
      choice.Sum++;
      if (!choice.Gone){
        Sum++;
        choice.Fuseikai++;
        if(menuItem11.Checked) showSeiseki();
      }
      choice.Gone = false;
      }
      // Rewrites the temp page from choice.makeHtml and reloads it. When choice reports the round
      // has ended, it shows the final rate and closes the quiz instead.
      if (!choice.EndQuestion){
        textBox1.Text = "";
        label1.Text = "";
        try{
          WriteFile(filePath, choice.makeHtml());
          axWeb.Navigate(filePath, ref o,ref o,ref o,ref o);
        }catch(Exception f){
          MessageBox.Show(f.Message,"問題更新エラー");
        }
        textBox1.Focus();
      }else{
        if(menuItem11.Checked)showSeiseki();
        MessageBox.Show("一巡が終わりました。", "お知らせ");
        closeChoice();
        axWeb.Navigate(homepage,ref o,ref o,ref o,ref o);
      }
    }

    private void button1_Click(object sender, System.EventArgs e)
    {
    //入力
       if(!choice.Gone) Sum++;
       // nextbtn_Click reads choice.Gone after Equal returns, so a correct answer is scored
       // according to the Gone state that Equal leaves.
       if (choice.Equal(textBox1.Text)){
          nextbtn_Click(sender,e);
       }
       // If the last question just closed the quiz, closeChoice has set Sum to 0 and choice to
       // null, so showSeiseki skips every access to choice and draws empty bars.
       if(menuItem11.Checked) showSeiseki();
       textBox1.Focus();
    }

    private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // Only a plain Enter matches; with a modifier, such as Shift, the string becomes "Enter,
      // Shift".
      if (e.KeyData.ToString() == "Enter")	button1_Click(sender, e);
      textBox1.Focus();
    }

    private void menuItem9_Click_1(object sender, System.EventArgs e)
    {
    //成績
      if(!File.Exists(htmlPath))makeSeisekiHTML();
      toolback.Enabled = true;
      axWeb.Navigate(htmlPath,ref o,ref o,ref o,ref o);
    }

    /// <summary>
    /// Keeps the menu check and toolbar button 1 in step, because the toolbar routes that button
    /// here.
    /// </summary>
    private void menuItem11_Click(object sender, System.EventArgs e)
    {
    //正解率を表示する
    if(!menuItem11.Checked){
      menuItem11.Checked = true;
      toolSingle.Pushed = true;
      toolSingle.ToolTipText = "正解率を表示しない。";
      showSeiseki();
    }else{
      menuItem11.Checked = false;
      toolSingle.Pushed = false;
      toolSingle.ToolTipText = "正解率を表示する。";
      closeSeiseki();
    }
  }

    private void menuItem10_Click(object sender, System.EventArgs e)
    {
    //すべての成績を初期化する
      DialogResult result = MessageBox.Show("成績を初期化します。\r\nよろしいですか？"
       ,"お知らせ",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
      if(result == DialogResult.Yes){
        // The header is recreated by makeSeisekiHTML the next time the scores page is opened.
        if(File.Exists(htmlPath))File.Delete(htmlPath);
      }
    }

    /// <summary>
    /// Reached only with a file open: StartCtrl enables the menu item, and toolbar case 3 checks
    /// choice for null first.
    /// </summary>
    private void htmlbtn_Click(object sender, System.EventArgs e)
    {
    //htmlに変換する
      string html;
      StreamWriter outfile;
      if ( saveFileDialog1.ShowDialog() == DialogResult.OK ){
        html = choice.makeJavascript();
        // No encoding is given, so StreamWriter writes UTF-8 here, unlike WriteFile.
        outfile = new StreamWriter(saveFileDialog1.FileName);
        outfile.Write(html);
        outfile.Close();
      }
    }

    private void Form1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
      //ファイルのドラッグだけを受け付ける
      if(e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
    }

    private void Form1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      //ドラッグ＆ドロップされたファイルの受け取り
      string[] files = (string[])e.Data.GetData(DataFormats.FileDrop,false);
      MessageBox.Show(files[0]);
    }

    private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
      // Dispatch is by ImageIndex, not by button. toolMode changes its own index on each click, so
      // it steps through the modes: 10 endless random, 11 one-round random, 12 endless order, 13
      // one-round order, then back to 10.
      switch (e.Button.ImageIndex){
        case 0: menuItem4_Click(sender,e);break;
        case 1: menuItem11_Click(sender,e);break;
        case 2: menuItem9_Click_1(sender,e);break;
        case 3:
          if (choice == null)
          MessageBox.Show("問題定義ファイルが設定されていません。\r\n[ファイル]->[開く]で問題定義ファイルを開いて下さい。","HTMLに変換できません");
          else htmlbtn_Click(sender,e);
          break;
        // Back returns to the quiz page when a file is open, otherwise to the home page.
        case 4:
          if(choice==null){
              axWeb.Navigate(homepage,ref o,ref o,ref o,ref o);
              toolback.Enabled = false;
          }else{
              axWeb.Navigate(filePath,ref o,ref o,ref o,ref o);
              toolback.Enabled = false;
          }
        break;
        case 5:
          axWeb.Navigate(homepage,ref o,ref o,ref o,ref o);
          // Back is offered only when there is a quiz page to return to.
          if(choice!=null)toolback.Enabled=true;
          else toolback.Enabled = false;
        break;
        case 7:menuItem13_Click(sender,e);break;
        case 8:menuItem15_Click(sender,e);break;
        case 9:menuItem16_Click(sender,e);break;
        case 10:RoundRnd_Click(sender,e);break;
        case 11:LessOrder_Click(sender,e);break;
        case 12:RoundOrder_Click(sender,e);break;
        case 13:LessRnd_Click(sender,e);break;
        default :break;
      }
    }
    /// <summary>
    /// Can be called with nothing open, because File.Exists returns false for a null path. The
    /// finally block clears filePath even when the delete fails.
    /// </summary>
    private void closeChoice(){
      try{
        if (File.Exists(filePath)) File.Delete(filePath);
      }catch{
        MessageBox.Show
          ("ファイル：\r\n" + filePath + "\r\nを削除できませんでした。\r\n別プロセスが使用している可能性があります。\r\n","ファイル削除エラー");
      }finally{filePath = null;}
      if(choice!=null){
        // Removes the current question from choice.Sum when it was never Gone. Scores are written
        // through Choice only when the adjusted count is nonzero.
        if(!choice.Gone)choice.Sum--;
        if(choice.Sum != 0){
          choice.makeSeisekiFile();
          choice.addSeiseki();
        }
        closeSeiseki();
        // Sum is reset only when a quiz existed; a plain call with nothing open leaves it as it
        // was.
        Sum=0;
      }
      choice=null;
      textBox1.Text="";
      toolMode.Enabled=true;
      modeMenu.Enabled=true;
      menuItem13.Enabled=false;
      toolclose.Enabled=false;
      toolIE.Enabled = false;
      textBox1.Enabled = false;
      button1.Enabled = false;
      solvebtn.Enabled = false;
      nextbtn.Enabled = false;
      htmlbtn.Enabled = false;
      Text="MultiQA";
      label1.Text = "";
      toolback.Enabled=false;
    }

    private void menuItem13_Click(object sender, System.EventArgs e)
    {
    //閉じる
      closeChoice();
      axWeb.Navigate(homepage,ref o,ref o,ref o,ref o);
    }

    private void menuItem14_Click(object sender, System.EventArgs e)
    {
    //ヘルプファイル
      System.Diagnostics.Process.Start(current + @"\res\MultiQA.CHM");
    }

    private void menuItem15_Click(object sender, System.EventArgs e)
    {
    //カレンダー
      menuItem15.Enabled=false;
      toolBarButton1.Enabled=false;
      calForm cal = new calForm();
      cal.Closing += new CancelEventHandler(cal_Closing); 
      cal.Show();
    }

    private void Form1_Load(object sender, System.EventArgs e)
    {
      // The named mutex is kept in a field, so it is held for the life of the process to block a
      // second instance. A second instance calls Exit and returns before opening any file.
      mutex = new Mutex(false,"MultiQA"); //ミューテックスを定義する
      if(!mutex.WaitOne(0,false)) //すでに起動しているかチェック
      {
          MessageBox.Show("多重起動はできません。","MultiQA"); //起動していればメッセージボックスを表示し
          Application.Exit();                     //プログラムを終了する
          return;
      }
      //ここから、アプリケーション起動時の処理をコードする
        //コマンドラインからの起動
      string[] args = Environment.GetCommandLineArgs();
      if(args.Length > 1)
      {//0番目はプログラムファイル名
          openChoice(args[1]);
      }
    }

    private void menuItem16_Click(object sender, System.EventArgs e)
    {
    //QAmaker起動
      try{
        // qa is kept so that Form1_Closing can close this window; qa_Closing clears it.
        qa = new QAmaker();
        menuItem16.Enabled=false;
        toolBarButton3.Enabled=false;
        qa.Closing += new CancelEventHandler(qa_Closing);
        qa.Show();
      }catch(Exception f){
        MessageBox.Show(f.Message,"QAmaker起動時エラー");
      }
    }

    private void qa_Closing(object sender,CancelEventArgs e)
    {//qa終了時にボタンを有効にする
      menuItem16.Enabled=true;
      toolBarButton3.Enabled=true;
      qa=null;
    }

    private void cal_Closing(object sender,CancelEventArgs e)
    {//カレンダー終了時にボタンを有効にする
      menuItem15.Enabled=true;
      toolBarButton1.Enabled=true;
    }

    /// <summary>
    /// Writes only the header row. StreamWriter's default UTF-8 matches the charset declared in the
    /// page.
    /// </summary>
    private void makeSeisekiHTML()
    {
    //成績保存ファイルを作成する。
      if(!File.Exists(htmlPath)){
        string jFile = "<html><head>\r\n"
         + "<link REL=\"stylesheet\" TYPE=\"text/css\" HREF=\"styledef.css\">\r\n"
         + "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\r\n"
         + "</head>\r\n<body><table border=1><tr>"
         + "<th>年月日</th><th>時間</th><th>ファイル名</th><th>解答数</th><th>正解数</th><th width=100>正解率</th><th>モード</th>"
         + "</tr>\r\n</table></body></html>";
        try{
          StreamWriter outfile = new StreamWriter(htmlPath);
          outfile.Write(jFile);
          outfile.Close();
        }catch(Exception e){
          MessageBox.Show(e.Message,"成績ファイル作成エラー");
        }
      }
    }

    private void Form1_Click(object sender, System.EventArgs e)
    {
      Focus();
    }

    /// <summary>
    /// Endless modes draw one bar of defWidth times the correct ratio: with defWidth 575, Sum 4 and
    /// Fuseikai 1 it is (int)(575 * 0.75) = 431. The other modes give each question defWidth / cols
    /// pixels. With defWidth 500, cols 10, Sum 3 and Fuseikai 1, the correct bar is 100 wide and
    /// the wrong bar is 50 wide at Left 450.
    /// </summary>
    private void showSeiseki()
    {
    //正解率を表示する
      int n1=0,n2=0;
      if(Mode == 5 || Mode == 9){
        // When Sum is zero, the division is skipped and the bar width stays 0.
        if(Sum!=0) n1 = (int)((defWidth) * (1.0f - (float)choice.Fuseikai / Sum));
        pictureBox1.Width = n1;
        pictureBox1.BackgroundImage = getmap;
      }else{
      if(Sum!=0) n1 = (int)(((float)defWidth / choice.cols) * (Sum - choice.Fuseikai));
      pictureBox1.Width = n1;
      pictureBox1.BackgroundImage = getmap;
      if(Sum!=0) n2 = (int)(((float)defWidth / choice.cols) * choice.Fuseikai);
      pictureBox2.Width = n2;
      pictureBox2.Left = defWidth - n2;
      pictureBox2.BackgroundImage = outmap;
      }
    }

    private void closeSeiseki()
    {
      pictureBox1.Width = 0;
      pictureBox1.BackgroundImage = bg;
      pictureBox2.Width = 0;
      // Parks the zero-width right bar at the far edge, where showSeiseki anchors it.
      pictureBox2.Left = defWidth;
      pictureBox2.BackgroundImage = bg;
    }

    private void Form1_SizeChanged(object sender, System.EventArgs e)
    {
      // defWidth follows the form width so the bars stay proportional after a resize; they are
      // drawn again only while the rate is shown. showSeiseki reads choice, so a resize with no
      // file open relies on Sum being zero on that path.
      defWidth = Width;
      if(menuItem11.Checked) showSeiseki();
    }

    /// <summary>
    /// The four mode handlers act like radio items: a click on the checked item does nothing, and
    /// otherwise it unchecks the other three and sets Mode and the toolbar icon.
    /// </summary>
    private void LessRnd_Click(object sender, System.EventArgs e)
    {
      if(!LessRnd.Checked){
      toolMode.ImageIndex = 10;
      toolMode.ToolTipText = "問題の出題方法を変える。\r\n現在はエンドレスランダムモード。";   
      LessOrder.Checked = false;
      RoundRnd.Checked = false;
      RoundOrder.Checked = false;
      LessRnd.Checked = true;
      Mode = 5;
      }
    }

    private void LessOrder_Click(object sender, System.EventArgs e)
    {
      if(!LessOrder.Checked){
      toolMode.ImageIndex = 12;
      toolMode.ToolTipText = "問題の出題方法を変える。\r\n現在はエンドレス定義順モード。";
      LessRnd.Checked = false;
      RoundRnd.Checked = false;
      RoundOrder.Checked = false;
      LessOrder.Checked = true;
      Mode = 9;
      }
    }

    private void RoundRnd_Click(object sender, System.EventArgs e)
    {
      if(!RoundRnd.Checked)
      {
        toolMode.ImageIndex = 11;
        toolMode.ToolTipText = "問題の出題方法を変える。\r\n現在は一巡ランダムモード。";
        LessOrder.Checked = false;
        LessRnd.Checked = false;
        RoundOrder.Checked = false;
        RoundRnd.Checked = true;
        Mode = 6;
      }
    }

    private void RoundOrder_Click(object sender, System.EventArgs e)
    {
      if(!RoundOrder.Checked){
      toolMode.ImageIndex = 13;
      toolMode.ToolTipText = "問題の出題方法を変える。\r\n現在は一巡定義順モード。";
      LessOrder.Checked = false;
      LessRnd.Checked = false;
      RoundRnd.Checked = false;
      RoundOrder.Checked = true;
      Mode = 10;
      }
    }

    private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Closes an open QAmaker window together with the main form.
      if(qa!=null)qa.Close();
    }
  }
}
