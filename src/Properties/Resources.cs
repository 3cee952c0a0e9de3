using System.Drawing;

namespace ConvDM2Pal.Properties
{
	// The button image. DROPFLDR.png is a blank placeholder for the missing art.
	internal static class Resources
	{
		internal static Bitmap DROPFLDR
		{
			get
			{
				return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ConvDM2Pal.Properties.DROPFLDR.png"));
			}
		}
	}
}
