/*
 * Tests the VopHelper.exe image tool from outside by starting it as a process. A fresh picture is
 * drawn for each test and the saved result is checked by pixel and by size. The checks cover
 * rotation, contrast, brightness, an indexed source, editing a file in place, and the handling of
 * bad arguments. Every file lives in a per-test temporary folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace VopHelper.Tests
{
    // Runs VopHelper.exe as users do: VopHelper.exe src dst angle contrast brightness.
    public class VopHelperTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "vophelper_" + Guid.NewGuid().ToString("N"));

        public VopHelperTests() { Directory.CreateDirectory(m_dir); }

        public void Dispose() { Directory.Delete(m_dir, true); }

        static int Run(params string[] args)
        {
            // The executable is expected to sit beside the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VopHelper.exe");
            // Every argument is quoted so temporary paths with spaces stay one argument.
            string quoted = string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""));
            // Under Mono the tool is started through the mono runner with the exe path as its
            // first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var psi = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + quoted : quoted) { UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                p.WaitForExit();
                // The exit code is 0 on success; the last test expects 1 for a missing source.
                return p.ExitCode;
            }
        }

        // A 30 x 20 picture (rows of 90 bytes, padded to 92): left half grey 100, right half grey 200,
        // with a black 6 x 6 mark in the top-left corner.
        string MakePicture(string name, ImageFormat format = null)
        {
            string path = Path.Combine(m_dir, name);
            using (var bmp = new Bitmap(30, 20, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < 20; y++)
                    for (int x = 0; x < 30; x++)
                    {
                        // Black where x < 6 and y < 6, grey 100 for x < 15, grey 200 for the rest;
                        // the mark therefore sits inside the left half.
                        int v = x < 6 && y < 6 ? 0 : (x < 15 ? 100 : 200);
                        bmp.SetPixel(x, y, Color.FromArgb(v, v, v));
                    }
                bmp.Save(path, format ?? ImageFormat.Bmp);
            }
            return path;
        }

        static int Grey(Bitmap bmp, int x, int y) { return bmp.GetPixel(x, y).G; }

        /// <summary>
        /// A 90-degree turn swaps the size to 20 x 30 and moves the mark from (0,0) to the
        /// top-right corner (19,0). A 270-degree turn moves it to the bottom-left (0,29).
        /// </summary>
        [Theory]
        [InlineData(90, 20, 30, 19, 0)]
        [InlineData(180, 30, 20, 29, 19)]
        [InlineData(270, 20, 30, 0, 29)]
        public void Rotates_and_moves_the_marked_corner(int angle, int width, int height, int markX, int markY)
        {
            string src = MakePicture("src.bmp");
            string dst = Path.Combine(m_dir, "dst.jpg");
            Assert.Equal(0, Run(src, dst, angle.ToString(), "0", "0"));
            using (var bmp = new Bitmap(dst))
            {
                Assert.Equal(width, bmp.Width);
                Assert.Equal(height, bmp.Height);
                // The output is JPEG, so the checks use ranges. The diagonally opposite corner
                // must be grey, not black.
                Assert.InRange(Grey(bmp, markX, markY), 0, 30);
                Assert.InRange(Grey(bmp, width - 1 - markX, height - 1 - markY), 70, 230);
            }
        }

        [Fact]
        public void Contrast_then_brightness_reach_every_row_of_a_padded_picture()
        {
            string src = MakePicture("src.bmp");
            string dst = Path.Combine(m_dir, "dst.jpg");
            // contrast 50 gives the factor 2.25: 100 -> 65, 200 -> 255; brightness 20 then adds 20.
            Assert.Equal(0, Run(src, dst, "180", "50", "20"));
            using (var bmp = new Bitmap(dst))
            {
                // Row 19 is the last padded row, so a loop that stops early or steps by the wrong
                // stride leaves it unchanged. At 180 degrees the mark moves to x 24..29, clear of
                // x 20.
                foreach (int y in new[] { 0, 10, 19 })
                {
                    Assert.InRange(Grey(bmp, 3, y), 240, 255);   // was 200, now on the left
                    Assert.InRange(Grey(bmp, 20, y), 77, 93);    // was 100, now on the right
                }
            }
        }

        [Fact]
        public void Adjusts_an_indexed_picture()
        {
            string src = MakePicture("indexed.gif", ImageFormat.Gif);   // loads as 8bpp indexed
            string dst = Path.Combine(m_dir, "dst.jpg");
            // Brightness 30 alone: the right-half grey of 200 becomes about 230.
            Assert.Equal(0, Run(src, dst, "0", "0", "30"));
            using (var bmp = new Bitmap(dst))
                Assert.InRange(Grey(bmp, 20, 10), 220, 240);
        }

        [Fact]
        public void Same_source_and_target_edits_in_place_and_leaves_no_temporary_file()
        {
            string src = MakePicture("same.jpg");
            // Source and target are the same file, rotated 90 degrees, so the width becomes 20.
            Assert.Equal(0, Run(src, src, "90", "0", "0"));
            using (var bmp = new Bitmap(src))
                Assert.Equal(20, bmp.Width);
            // Only the edited file remains in the folder.
            Assert.Equal(new[] { src }, Directory.GetFiles(m_dir));
        }

        [Fact]
        public void Harmless_mistakes_write_nothing()
        {
            string src = MakePicture("src.bmp");
            string dst = Path.Combine(m_dir, "dst.jpg");
            // A 45-degree angle and a missing fifth argument both exit with 0 but write no output.
            // Only a missing source gives a non-zero exit code.
            Assert.Equal(0, Run(src, dst, "45", "0", "0"));
            Assert.Equal(0, Run(src, dst, "90", "0"));
            Assert.False(File.Exists(dst));
            Assert.Equal(1, Run(Path.Combine(m_dir, "missing.jpg"), dst, "90", "0", "0"));
        }
    }
}
