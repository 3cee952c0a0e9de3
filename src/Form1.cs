/*
 * Converts a 256-colour palette between a 1024-byte binary file and a GIMP .gpl text palette, in
 * either direction. Each binary entry is four bytes: an index byte followed by red, green and
 * blue. Each button handler runs its own open dialog, reads and checks the input, then asks for an
 * output path with a save dialog before writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace ConvDM2Pal
{
	public class Form1 : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label label1;
		private Button button1;
		private Button button2;
		private Label label2;
		private OpenFileDialog ofdBin;
		private SaveFileDialog sfdGPL;
		private OpenFileDialog ofdGPL;
		private SaveFileDialog sfdBin;
		
		public Form1 ()
		{
			this.InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.button1 = new Button();
			this.button2 = new Button();
			this.label2 = new Label();
			this.ofdBin = new OpenFileDialog();
			this.sfdGPL = new SaveFileDialog();
			this.ofdGPL = new OpenFileDialog();
			this.sfdBin = new SaveFileDialog();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new Size(335, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "DM2GDED:\r\n[01 Interface - Main Screen]→[00]→[FE 08 00 | Palette (IRGB)]";
			// 
			// button1
			// 
			this.button1.Image = ConvDM2Pal.Properties.Resources.DROPFLDR;
			this.button1.Location = new Point(12, 57);
			this.button1.Name = "button1";
			this.button1.Size = new Size(199, 99);
			this.button1.TabIndex = 1;
			this.button1.Text = "DM2Palette.bin → DM2.gpl";
			this.button1.TextAlign = ContentAlignment.BottomCenter;
			this.button1.TextImageRelation = TextImageRelation.ImageAboveText;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Image = ConvDM2Pal.Properties.Resources.DROPFLDR;
			this.button2.Location = new Point(229, 57);
			this.button2.Name = "button2";
			this.button2.Size = new Size(199, 99);
			this.button2.TabIndex = 2;
			this.button2.Text = "DM2.gpl → DM2Palette.bin";
			this.button2.TextAlign = ContentAlignment.BottomCenter;
			this.button2.TextImageRelation = TextImageRelation.ImageAboveText;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(12, 189);
			this.label2.Name = "label2";
			this.label2.Size = new Size(425, 24);
			this.label2.TabIndex = 3;
			this.label2.Text = "GIMP:\r\n[Window]→[Docking dialog boxes]→[Palette], and then right click [Import Palette]";
			// 
			// ofdBin
			// 
			this.ofdBin.DefaultExt = "bin";
			this.ofdBin.Filter = "*.bin|*.bin";
			// 
			// sfdGPL
			// 
			this.sfdGPL.DefaultExt = "gpl";
			this.sfdGPL.FileName = "DM2.gpl";
			this.sfdGPL.Filter = "*.gpl|*.gpl";
			// 
			// ofdGPL
			// 
			this.ofdGPL.DefaultExt = "gpl";
			this.ofdGPL.Filter = "*.gpl|*.gpl";
			// 
			// sfdBin
			// 
			this.sfdBin.DefaultExt = "bin";
			this.sfdBin.Filter = "*.bin|*.bin";
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(489, 246);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Name = "Form1";
			this.Text = "ConvDM2Pal";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private void button1_Click(object sender, EventArgs e)
		{
			if (this.ofdBin.ShowDialog(this) == DialogResult.OK)
			{
				byte[] pal = File.ReadAllBytes (ofdBin.FileName);
				// 256 entries of four bytes each; any other size throws before the save dialog
				// opens.
				if (pal.Length != 1024)
					throw new ApplicationException ("Palette size "+pal.Length+" ≠ 1024");
				if (this.sfdGPL.ShowDialog(this) == DialogResult.OK)
				{
					StringWriter sb = new StringWriter();
					sb.WriteLine ("GIMP Palette");
					sb.WriteLine ("Name: DM2");
					sb.WriteLine ("#");
					for (int i=0; i<256; i++)
						sb.WriteLine ("{0,3} {1,3} {2,3}", pal[4*i+1], pal[4*i+2], pal[4*i+3]);
					
					File.WriteAllText (sfdGPL.FileName, sb.ToString(), Encoding.ASCII);
					
					MessageBox.Show (this, "Conversion done.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}
		
		private void button2_Click(object sender, EventArgs e)
		{
			if (this.ofdGPL.ShowDialog(this) == DialogResult.OK)
			{
				byte[] pal = new byte[1024];
				string[] lines = File.ReadAllLines (ofdGPL.FileName, Encoding.ASCII);
				if (lines[0]!="GIMP Palette")
					throw new ApplicationException ("First line has to be \"GIMP Palette\"");
				bool colstart = false;
				int pi = 0;
				for (int i=1; i<lines.Length; i++)
				{
					// Colour rows are read only after a "#" line, so header lines such as "Name:"
					// are ignored.
					if (lines[i]=="#")
						colstart = true;
					else if (colstart)
					{
						// Fields after the third, such as a colour name, are ignored.
						// Convert.ToByte throws on text that is not a number from 0 to 255.
						var ps = Regex.Split (lines[i].Trim(), @"\s+");
						if (ps.Length >= 3)
						{
							// Colours past 256 are dropped, and unfilled entries stay all zero.
							if (pi < 256)
							{
								// The index byte is written, e.g. the third colour puts 2 at
								// offset 8.
								pal[4*pi] = (byte)pi;
								pal[4*pi+1] = Convert.ToByte (ps[0]);
								pal[4*pi+2] = Convert.ToByte (ps[1]);
								pal[4*pi+3] = Convert.ToByte (ps[2]);
								pi ++;
							}
						}
					}
				}
				if (pi == 0)
					throw new ApplicationException ("No colors!");
				
				if (this.sfdBin.ShowDialog(this) == DialogResult.OK)
				{
					File.WriteAllBytes (sfdBin.FileName, pal);

					MessageBox.Show (this, "Conversion done.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}
	}
}
