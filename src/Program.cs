/*
 * Starts the application with visual styles and GDI text rendering, running the main window until
 * it closes.
 */
using System;
using System.Windows.Forms;

namespace ZisuiC {
	static class Program {
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
