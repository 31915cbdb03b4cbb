using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HyperLyrics;
using Xunit;

// The forms, their timers and the data folder (XDG_CONFIG_HOME) are per process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HyperLyrics.Tests
{
	static class TestSupport
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static string RepoRoot
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public static T Get<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, Members).GetValue(target);
		}

		public static void Set(object target, string name, object value)
		{
			target.GetType().GetField(name, Members).SetValue(target, value);
		}

		public static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, Members).Invoke(target, args);
		}

		public static void Click(Form1 form, string handler)
		{
			Call(form, handler, form, EventArgs.Empty);
		}

		/// <summary>Runs the message loop until the condition holds or the time is up.</summary>
		public static bool Pump(Func<bool> condition, int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > milliseconds) return false;
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return true;
		}

		/// <summary>
		/// A new, empty profile: ApplicationData follows XDG_CONFIG_HOME under Mono. Returns the
		/// program's lyrics folder in it.
		/// </summary>
		public static string NewProfile()
		{
			string home = Path.Combine(Path.GetTempPath(), "hyperlyrics-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			return LyricsFolder;
		}

		/// <summary>The program's lyrics folder in the current profile.</summary>
		public static string LyricsFolder
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "HyperLyrics", "Lyrics Unicode"); }
		}

		/// <summary>A Form1 on a new profile with its player timers stopped, so a test sets the title.</summary>
		public static Form1 FormWithTitle(string title)
		{
			NewProfile();
			Form1 form = new Form1();
			Get<System.Windows.Forms.Timer>(form, "timerFast").Stop();
			Get<System.Windows.Forms.Timer>(form, "timerBackgroundSrv").Stop();
			Set(form, "lyricsCurrentTitel", title);
			return form;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static Process Start(string file, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(file, arguments);
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			return Process.Start(info);
		}
	}

	/// <summary>The stand-in Winamp of stubs/winamp, playing two titles of 200 and 180 seconds.</summary>
	public sealed class WinampStandIn : IDisposable
	{
		public const string FirstTitle = "Some_Artist_-_Some_Song (Live)";
		public const string SecondTitle = "Some_Artist_-_Other_Song";
		readonly Process process;

		public WinampStandIn()
		{
			process = TestSupport.Start(Path.Combine(TestSupport.RepoRoot, "stubs", "bin", "winamp"),
				"\"" + FirstTitle + "\" 200 \"" + SecondTitle + "\" 180");
			if (TestSupport.Pump(WinampControl.IsPlayerRunningStatic, 5000)) return;
			Dispose();
			Assert.Fail("the Winamp stand-in did not start");
		}

		public void Command(string command)
		{
			process.StandardInput.WriteLine(command);
			process.StandardInput.Flush();
			process.StandardOutput.ReadLine();
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	/// <summary>The web stand-in of stubs/web, reached as the proxy of every web request.</summary>
	public sealed class WebStandIn : IDisposable
	{
		readonly Process process;

		public WebStandIn()
		{
			int port = TestSupport.FreePort();
			process = TestSupport.Start("python3", "\"" + Path.Combine(TestSupport.RepoRoot, "stubs", "web", "server.py") + "\" " + port);
			process.StandardOutput.ReadLine();
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}
