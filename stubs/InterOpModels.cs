// Stand-in for the host program that loads this plug-in: a plain replacement of its inter-op types.
using System.Drawing;
using System.IO;

namespace Agilent.B1500.InterOpModels{

	/// <summary>Carries an image to the host's display</summary>
	public class RasterImageBearer{

		/// <summary>The image</summary>
		private readonly Image image;

		/// <summary>ctor</summary>
		/// <param name="image">The image</param>
		public RasterImageBearer(Image image){
			this.image = image;
		}

		/// <summary>The image</summary>
		public Image Image{ get{ return image; } }
	}

	/// <summary>Maps a saved file name to this machine</summary>
	public static class PathAnalogy{

		/// <summary>Reinterpret a saved file name on this machine</summary>
		/// <param name="fileName">The saved file name</param>
		/// <returns>The name with this machine's directory separator</returns>
		public static string Reinterpret(string fileName){
			return fileName.Replace('\\', Path.DirectorySeparatorChar);
		}
	}
}
