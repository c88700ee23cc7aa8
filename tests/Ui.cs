using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Choicer.Tests
{
	// A test body given to Run goes to a process of its own, started from the test output folder
	// like the program: Application.StartupPath then finds res/ there, and the command line names
	// no file unless arg gives one. There it runs on the main thread while a timer answers the
	// modal dialogs it opens.
	public static class Ui
	{
		const string Var = "CHOICER_TEST";
		public static readonly List<string> Dialogs = new List<string>();
		public static DialogResult Answer = DialogResult.OK;
		static FileDialog pickDialog;
		static string pickPath;

		[STAThread]
		public static void Main()
		{
			string[] name = Environment.GetEnvironmentVariable(Var).Split(' ');
			Type test = typeof(Ui).Assembly.GetType(name[0]);
			try{
				test.GetMethod(name[1]).Invoke(Activator.CreateInstance(test), null);
			}catch(TargetInvocationException e){
				Console.Error.WriteLine(e.InnerException);
				Environment.Exit(1);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Run(Action body, string arg = "")
		{
			if(Environment.GetEnvironmentVariable(Var) != null){
				Timer timer = new Timer();
				timer.Interval = 50;
				timer.Tick += new EventHandler(Tick);
				timer.Start();
				body();
				timer.Stop();
				foreach(Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
				return;
			}
			MethodBase m = new StackFrame(1).GetMethod();
			ProcessStartInfo psi = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(Dir, "Choicer.Tests.exe") + "\" " + arg);
			psi.UseShellExecute = false;
			psi.RedirectStandardError = true;
			psi.EnvironmentVariables[Var] = m.DeclaringType.FullName + " " + m.Name;
			Process p = Process.Start(psi);
			string err = p.StandardError.ReadToEnd();
			Assert.True(p.WaitForExit(60000), "hung");
			Assert.True(p.ExitCode == 0, err);
		}

		static void Tick(object sender, EventArgs e)
		{
			if(pickDialog != null){
				if(!Get<Form>(pickDialog, "form").Visible) return;
				FileDialog dialog = pickDialog;
				pickDialog = null;
				Get<ComboBox>(dialog, "fileNameComboBox").Text = pickPath;
				Get<Button>(dialog, "openSaveButton").PerformClick();
				return;
			}
			foreach(Form f in Application.OpenForms.Cast<Form>().ToArray()){
				if(!f.Modal) continue;
				object text = Get<object>(f, "msgbox_text") ?? string.Join("|", f.Controls.Cast<Control>().Select(c => c.Text));
				Dialogs.Add(f.Text + "|" + text);
				f.DialogResult = Answer;
			}
		}

		// The file dialog that opens next is given this path and accepted.
		public static void Pick(FileDialog dialog, string path)
		{
			pickDialog = dialog;
			pickPath = path;
		}

		public static T Get<T>(object o, string name)
		{
			for(Type t = o.GetType(); t != null; t = t.BaseType){
				FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if(fi != null) return (T)fi.GetValue(o);
			}
			return default(T);
		}

		public static Form1 Start()
		{
			Form1 f = new Form1();
			f.Show();
			Dialogs.Clear();
			return f;
		}

		public static void Click(object o, string name)
		{
			object c = Get<object>(o, name);
			if(c is MenuItem) ((MenuItem)c).PerformClick();
			else ((Button)c).PerformClick();
		}

		public static void Tool(Form1 f, string button)
		{
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(Get<ToolBar>(f, "toolBar1"), new object[]{ new ToolBarButtonClickEventArgs(Get<ToolBarButton>(f, button)) });
		}

		public static void Open(Form1 f, string path)
		{
			Pick(Get<FileDialog>(f, "openFileDialog1"), path);
			Tool(f, "toolOpen");
		}

		public static void Reply(Form1 f, string answer)
		{
			Get<TextBox>(f, "textBox1").Text = answer;
			Click(f, "button1");
		}

		public static string Page(Form f)
		{
			return Get<Control>(f, "axWeb").Text;
		}

		// A definition file with CRLF line ends in a new folder.
		public static string Def(string text)
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, "q.def");
			File.WriteAllText(path, text.Replace("\r\n", "\n").Replace("\n", "\r\n"));
			return path;
		}

		// The test output folder, which holds Choicer.exe and its res/ as well.
		public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
		public static readonly string Seiseki = Path.Combine(Dir, "seiseki.html");
	}
}
