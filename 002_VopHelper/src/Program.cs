using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;

namespace VopHelper
{
	internal class Program
	{

		static bool IsIndexedPixelFormat(System.Drawing.Imaging.PixelFormat imagePixelFormat)
		{
			PixelFormat[] indexedFormats = new[] { 
				PixelFormat.Format1bppIndexed, 
				PixelFormat.Format4bppIndexed, 
				PixelFormat.Format8bppIndexed, 
				PixelFormat.Undefined, 
				PixelFormat.DontCare, 
				PixelFormat.Format16bppArgb1555, 
				PixelFormat.Format16bppGrayScale 
			};
			foreach (var x in indexedFormats)
			{
				if (imagePixelFormat == x)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Изменения яркости
		/// </summary>
		/// <param name="bmpIn"></param>
		/// <param name="brightness"></param>
		/// <returns></returns>
		public static Bitmap SetBrightness(Bitmap bmpIn, int brightness)
		{
			//ограничения
			if (brightness < -255) brightness = -255;
			if (brightness > 255) brightness = 255;

			Rectangle lockBitmapRect = new Rectangle(0, 0, bmpIn.Width, bmpIn.Height);
			BitmapData data = bmpIn.LockBits(lockBitmapRect, ImageLockMode.ReadWrite, bmpIn.PixelFormat);
			// Integer division, so 24bpp gives 3 and 32bpp gives 4. Each pixel then needs at least
			// 3 bytes, because position + 2 is written.
			int depth = Image.GetPixelFormatSize(data.PixelFormat) / 8; //bytes per pixel

			// Locked rows are Stride bytes long, padding included.
			byte[] buffer = new byte[data.Stride * data.Height];
			//copy pixels to buffer
			System.Runtime.InteropServices.Marshal.Copy(data.Scan0, buffer, 0, buffer.Length);

			// when we need process image async
			Parallel.Invoke(
				() => ProcessBrightness(buffer, 0, 0, data.Width / 2, data.Height / 2, data.Stride, depth, brightness),
				() => ProcessBrightness(buffer, data.Width / 2, 0, data.Width, data.Height / 2, data.Stride, depth, brightness),
				() => ProcessBrightness(buffer, 0, data.Height / 2, data.Width / 2, data.Height, data.Stride, depth, brightness),
				() => ProcessBrightness(buffer, data.Width / 2, data.Height / 2, data.Width, data.Height, data.Stride, depth, brightness)
			);

			//copy modified bytes back
			System.Runtime.InteropServices.Marshal.Copy(buffer, 0, data.Scan0, buffer.Length);

			bmpIn.UnlockBits(data);
			return bmpIn;
		}

		/// <summary>
		/// Изменение яркости
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="endx"></param>
		/// <param name="endy"></param>
		/// <param name="width"></param>
		/// <param name="depth"></param>
		/// <param name="brightness"></param>
		public static void ProcessBrightness(byte[] buffer, int x, int y, int endx, int endy, int width, int depth, int brightness)
		{
			for (int i = x; i < endx; ++i)
			{

				for (int j = y; j < endy; ++j)
				{
					// width is the row length in bytes (Stride). Example: stride 300, depth 3,
					// pixel (i=2, j=1) gives 300 + 2 * 3 = 306.
					int position = j * width + i * depth;

					int newRed = buffer[position] + brightness;
					int newGreen = buffer[position + 1] + brightness;
					int newBlue = buffer[position + 2] + brightness;

					//check overflow
					if (newRed < 0) newRed = 0; if (newRed > 255) newRed = 255;
					if (newGreen < 0) newGreen = 0; if (newGreen > 255) newGreen = 255;
					if (newBlue < 0) newBlue = 0; if (newBlue > 255) newBlue = 255;;

					//apply sRGB
					buffer[position] = (byte)newRed;
					buffer[position + 1] = (byte)newGreen;
					buffer[position + 2] = (byte)newBlue;
				}
			}
		}


		/// <summary>
		/// Изменение контрастности изображения
		/// </summary>
		/// <param name="bmpIn"></param>
		/// <param name="contrast"></param>
		/// <returns></returns>
		public static Bitmap SetContrast(Bitmap bmpIn, double contrast)
		{
			if (contrast < -100.0) contrast = -100.0;
			if (contrast > +100.0) contrast = +100.0;
			// Maps -100..100 onto 0..2 and then squares it, so the factor lies in 0..4. Example:
			// contrast 50 gives 1.5, squared 2.25. 0 gives 1, which leaves pixels unchanged, and
			// -100 gives 0, which makes every channel 127.
			contrast = (100.0 + contrast) / 100.0;
			contrast *= contrast;

			Rectangle lockBitmapRect = new Rectangle(0, 0, bmpIn.Width, bmpIn.Height);
			BitmapData data = bmpIn.LockBits(lockBitmapRect, ImageLockMode.ReadWrite, bmpIn.PixelFormat);
			int depth = Image.GetPixelFormatSize(data.PixelFormat) / 8; //bytes per pixel

			byte[] buffer = new byte[data.Stride * data.Height];
			//copy pixels to buffer
			System.Runtime.InteropServices.Marshal.Copy(data.Scan0, buffer, 0, buffer.Length);

			// when we need process image async
			Parallel.Invoke(
				() => ProcessContrast(buffer, 0, 0, data.Width / 2, data.Height / 2, data.Stride, depth, contrast),
				() => ProcessContrast(buffer, data.Width / 2, 0, data.Width, data.Height / 2, data.Stride, depth, contrast),
				() => ProcessContrast(buffer, 0, data.Height / 2, data.Width / 2, data.Height, data.Stride, depth, contrast),
				() => ProcessContrast(buffer, data.Width / 2, data.Height / 2, data.Width, data.Height, data.Stride, depth, contrast)
			);

			//copy modified bytes back
			System.Runtime.InteropServices.Marshal.Copy(buffer, 0, data.Scan0, buffer.Length);
			bmpIn.UnlockBits(data);

			return bmpIn;
		}

		/// <summary>
		/// Изменение контрастности изображения
		/// </summary>
		/// <param name="buffer">пиксели</param>
		/// <param name="x">координата x</param>
		/// <param name="y">координата y</param>
		/// <param name="endx">координата x конца</param>
		/// <param name="endy">координата y конца</param>
		/// <param name="width">длина строки в байтах (Stride)</param>
		/// <param name="depth">байт на пиксель</param>
		/// <param name="contrast">контрастность</param>
		public static void ProcessContrast(byte[] buffer, int x, int y, int endx, int endy, int width, int depth, double contrast)
		{
			for (int i = x; i < endx; ++i)
			{
				for (int j = y; j < endy; ++j)
				{
					int position = j * width + i * depth;
					// Each channel is centred on 0.5 before scaling, so mid-grey stays fixed.
					// Example: 200 gives 0.784 - 0.5 = 0.284, times 2.25 = 0.64, plus 0.5 = 1.14,
					// then clamped to 255.
					double r = buffer[position] / 255.0;
					r -= 0.5;
					r *= contrast;
					r += 0.5;
					r *= 255;
					if (r < 0) r = 0; if (r > 255) r = 255;

					double g = buffer[position + 1] / 255.0;
					g -= 0.5;
					g *= contrast;
					g += 0.5;
					g *= 255;
					if (g < 0) g = 0; if (g > 255) g = 255;

					double b = buffer[position + 2] / 255.0;
					b -= 0.5;
					b *= contrast;
					b += 0.5;
					b *= 255;
					if (b < 0) b = 0; if (b > 255) b = 255;

					//apply sRGB
					buffer[position] = (byte)r;
					buffer[position + 1] = (byte)g;
					buffer[position + 2] = (byte)b;
				}
			}
		}


		/// <summary>
		/// Сохраняет повернутое изображение
		/// </summary>
		/// <param name="pathSrc">путь к источнику</param>
		/// <param name="pathDst">путь к назначению, странным образом, если пути совпадают, то поворот не происходит...</param>
		/// <param name="angle"></param>
		/// <param name="brightness"></param>
		/// <param name="contrast"></param>
		static void SaveRotatedImage(string pathSrc, string pathDst, string angle, string contrast, string brightness)
		{
			int val = 0;
			int nowContrast  = 0;
			int nowBrightness  = 0;

			// Failed parses leave 0, which skips that adjustment.
			int.TryParse(contrast, out nowContrast);
			int.TryParse(brightness, out nowBrightness);

			// Despite its name, the flag is false when source and target match. In that case the
			// image goes to a temporary file first.
			bool sameFile = true;

			if (int.TryParse(angle, out val) && val % 90 == 0)
			{
				System.Drawing.Image img = System.Drawing.Image.FromFile(pathSrc);
				var pathDstFinal = pathSrc;
				if (pathSrc == pathDst)
				{
					sameFile = false;
				}
				else sameFile = true;
				if (!sameFile)
				{
					string nameTemplate = "temp_";
					// The mask clears the sign bit, so the value is never negative. It is padded
					// to 10 digits so the temporary name has a fixed length.
					var d = Environment.TickCount & Int32.MaxValue;
					var idt = d.ToString().PadLeft(10, '0');
					// DirectoryInfo is used only to reach the parent folder of the source file, so
					// the temporary file lands next to it.
					DirectoryInfo di = new DirectoryInfo(pathSrc);
					string parent = di.Parent.FullName;
					pathDst = parent + @"\" + nameTemplate + idt + ".jpg";
				}
				// Negative multiples of 90 are brought into 0..359 first, so -90 turns as 270.
				switch ((val % 360 + 360) % 360)
				{
					case 90:
						img.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
						break;
					case 180:
						// Two 90-degree turns give 180 degrees.
						img.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
						img.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
						break;
					case 270:
						img.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
						break;
				}
				// This cast throws for a non-bitmap image such as a metafile. The exception
				// reaches Main and sets exit code 1.
				Bitmap imgbmp = (Bitmap)img;
				// The pixel work needs three bytes a pixel.
				if ((nowContrast != 0 || nowBrightness != 0) && IsIndexedPixelFormat(imgbmp.PixelFormat))
				{
					Bitmap rgb = new Bitmap(imgbmp.Width, imgbmp.Height, PixelFormat.Format24bppRgb);
					using (Graphics g = Graphics.FromImage(rgb))
						g.DrawImage(imgbmp, 0, 0, imgbmp.Width, imgbmp.Height);
					imgbmp = rgb;
				}
				if (nowContrast != 0)
					imgbmp = SetContrast(imgbmp, nowContrast);
				if (nowBrightness != 0)
					imgbmp = SetBrightness(imgbmp, nowBrightness);

				if (!sameFile)
				{
					imgbmp.Save(pathDst, System.Drawing.Imaging.ImageFormat.Jpeg);
					// The source must be disposed before it is deleted, because Image.FromFile
					// keeps the file open.
					img.Dispose();
					if (File.Exists(pathDstFinal))
					{
						File.Delete(pathDstFinal);
					}
					FileInfo info = new FileInfo(pathDst);
					if (info.Exists)
					{
						info.MoveTo(pathDstFinal);
					}
				}
				else
				{
					imgbmp.Save(pathDst, System.Drawing.Imaging.ImageFormat.Jpeg);
					img.Dispose();
				}
			}

		}

		static void Main(string[] args)
		{
			try
			{
				// используется, если IndexedPixelFormat
				// который много чего не умеет
				if (args.Length == 5)
				{
					SaveRotatedImage(args[0], args[1], args[2], args[3], args[4]);
				}
				// Exit code 0 is also set when the argument count is not 5 and nothing is done.
				Environment.ExitCode = 0;
			}
			catch (Exception)
			{
				Environment.ExitCode = 1;
			}
		}
	}
}
