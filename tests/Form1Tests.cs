/*
 * Drives Form1 end to end to check both conversions. It reaches the private buttons and file
 * dialogs by reflection. Each test instance gets its own temporary folder. BinToGpl and GplToBin
 * write an input file there, run one conversion and return the output path for the asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ConvDM2Pal
{
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// A new folder for each test instance keeps out.gpl and out.bin apart between tests;
		/// Dispose deletes it with its contents.
		/// </summary>
		private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
		
		public void Dispose()
		{
			Directory.Delete(dir, true);
		}
		
		private static object Field(Form1 form, string name)
		{
			return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}
		
		// Clicks the button as a user would: types each path into its file dialog, then accepts
		// every dialog that opens (file dialogs and the "Conversion done." box).
		private static void Convert(string button, string openDialog, string openPath, string saveDialog, string savePath)
		{
			using (Form1 form = new Form1())
			using (Timer timer = new Timer { Interval = 50 })
			{
				form.Show();
				((FileDialog)Field(form, openDialog)).FileName = openPath;
				((FileDialog)Field(form, saveDialog)).FileName = savePath;
				// The timer ticks on the UI thread while the click's modal dialogs run their
				// loops, so it can accept them; the main form is skipped so its own AcceptButton
				// is never pressed.
				timer.Tick += (sender, e) =>
				{
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.AcceptButton != null);
					if (dialog != null)
						dialog.AcceptButton.PerformClick();
				};
				timer.Start();
				((Button)Field(form, button)).PerformClick();
			}
		}
		
		private string BinToGpl(byte[] pal)
		{
			string bin = Path.Combine(dir, "in.bin"), gpl = Path.Combine(dir, "out.gpl");
			File.WriteAllBytes(bin, pal);
			Convert("button1", "ofdBin", bin, "sfdGPL", gpl);
			return gpl;
		}
		
		private string GplToBin(string text)
		{
			string gpl = Path.Combine(dir, "in.gpl"), bin = Path.Combine(dir, "out.bin");
			File.WriteAllText(gpl, text);
			Convert("button2", "ofdGPL", gpl, "sfdBin", bin);
			return bin;
		}
		
		[Fact]
		public void BinToGplWritesRgbOfEachEntry()
		{
			// Values i % 251 make entries differ, so reading a wrong offset would not match; entry
			// 0 gives the line "  1   2   3" from bytes 1 to 3, and byte 0 is left out.
			byte[] pal = Enumerable.Range(0, 1024).Select(i => (byte)(i % 251)).ToArray();
			string[] expected = new[] { "GIMP Palette", "Name: DM2", "#" }
				.Concat(Enumerable.Range(0, 256).Select(i => string.Format("{0,3} {1,3} {2,3}", pal[4*i+1], pal[4*i+2], pal[4*i+3])))
				.ToArray();
			Assert.Equal(expected, File.ReadAllLines(BinToGpl(pal)));
		}
		
		[Fact]
		public void GplToBinReadsColoursAfterHash()
		{
			// Entries are index, R, G, B: "1 2 3 Red" becomes 0,1,2,3, the two-number line is
			// skipped, and the tab-separated line gives 2,40,50,60; the rest stay zero.
			string bin = GplToBin("GIMP Palette\nName: DM2\nColumns: 16\n#\n  1   2   3 Red\n5 6\n 10 20 30\n40\t50 60 70\n");
			byte[] expected = new byte[1024];
			new byte[] { 0, 1, 2, 3, 1, 10, 20, 30, 2, 40, 50, 60 }.CopyTo(expected, 0);
			Assert.Equal(expected, File.ReadAllBytes(bin));
		}
		
		[Fact]
		public void BadInputIsRefusedWithoutOutput()
		{
			Assert.Equal("Palette size 1000 ≠ 1024", Assert.Throws<ApplicationException>(() => BinToGpl(new byte[1000])).Message);
			// A refused conversion must not leave a partial output file.
			Assert.False(File.Exists(Path.Combine(dir, "out.gpl")));
			Assert.Equal("First line has to be \"GIMP Palette\"", Assert.Throws<ApplicationException>(() => GplToBin("JASC-PAL\n#\n1 2 3\n")).Message);
			Assert.Equal("No colors!", Assert.Throws<ApplicationException>(() => GplToBin("GIMP Palette\n#\n1 2\n")).Message);
			Assert.False(File.Exists(Path.Combine(dir, "out.bin")));
		}
	}
}
