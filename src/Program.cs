using System;
using System.Threading;
using System.Windows.Forms;

namespace ConvDM2Pal
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// The form reports a bad input by throwing; show it in the usual dialog, where the user can go on.
			Application.ThreadException += (sender, e) => new ThreadExceptionDialog(e.Exception).ShowDialog();
			Application.Run(new Form1());
		}
	}
}
