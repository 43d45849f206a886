/*
 * Runs whole conversions through a Harness and checks the written pages: the mirrored folder tree,
 * each output type's format and extension, JPEG quality, skipping of existing outputs, alpha
 * blending over white, 8-bit grays and a page of awkward size. Most tests draw the same two marks
 * with Marks on a 100x60 white page and read them back with AssertPage, at a tolerance that suits
 * the formats involved. Each test builds its own Harness, so its scratch folder and window are
 * gone when the using block ends.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZisuiC.Tests {
	public class ConvertTests {
		/// <summary>
		/// Draws a black 20x30 block at (10,10) and a red 30x10 block at (50,20); AssertPage
		/// samples (20,25) inside the first, (65,25) inside the second and (90,50) on the paper
		/// outside both.
		/// </summary>
		static void Marks(Graphics g){
			g.FillRectangle(Brushes.Black, 10, 10, 20, 30);
			g.FillRectangle(Brushes.Red, 50, 20, 30, 10);
		}

		/// <summary>
		/// Checks that the converted page kept its 100x60 size and the three sampled colours;
		/// tolerance is 0 where every step is lossless, 8 for the mixed-format tree and 40 where
		/// JPEG is involved.
		/// </summary>
		static void AssertPage(string path, int tolerance){
			using(Bitmap b = Harness.Load(path)){
				Assert.Equal(new Size(100, 60), b.Size);
				AssertNear(Color.Black, b.GetPixel(20, 25), tolerance);
				AssertNear(Color.Red, b.GetPixel(65, 25), tolerance);
				AssertNear(Color.White, b.GetPixel(90, 50), tolerance);
			}
		}

		/// <summary>
		/// Passes when each of R, G and B differs by at most tolerance; alpha is not compared, and
		/// a failure shows both colours.
		/// </summary>
		static void AssertNear(Color expected, Color actual, int tolerance){
			Assert.True(System.Math.Abs(expected.R - actual.R) <= tolerance
				&& System.Math.Abs(expected.G - actual.G) <= tolerance
				&& System.Math.Abs(expected.B - actual.B) <= tolerance, expected + " != " + actual);
		}

		[Fact]
		public void RunConvertsEveryImageOfTheTreeIntoMirroredFolders(){
			using(Harness h = new Harness()){
				h.Page("a/p1.png", 100, 60, Marks);
				h.Page("b/p1.bmp", 100, 60, Marks, ImageFormat.Bmp);
				h.Page("b/c/p2.gif", 100, 60, Marks, ImageFormat.Gif);
				h.Page("b/c/p3.TIFF", 100, 60, Marks, ImageFormat.Tiff);
				File.WriteAllText(Path.Combine(h.Src, "notes.txt"), "not a page");

				// Index 1 of cmbType writes .png, as the paths below expect; notes.txt is not an
				// image and must give no row.
				List<TaskData> rows = h.Run(1);

				Assert.Equal(4, rows.Count);
				Assert.All(rows, r => Assert.EndsWith("Finished", r.message));
				// One progress step per image, so the maximum equals the four pages found.
				Assert.Equal(4, h.Get<ProgressBar>("pgb").Maximum);
				// Each source lands at the same relative path with the output's extension,
				// whatever its own format or extension case, so b/p1.bmp becomes b/p1.png and
				// p3.TIFF becomes p3.png.
				foreach(string rel in new string[]{ "a/p1.png", "b/p1.png", "b/c/p2.png", "b/c/p3.png" }){
					AssertPage(Path.Combine(h.Dest, rel), 8);
				}
				// Exactly four files: the text file is not copied and nothing else is written.
				Assert.Equal(4, Directory.GetFiles(h.Dest, "*", SearchOption.AllDirectories).Length);
				Assert.True(h.Get<Panel>("pnlConfig").Enabled);
			}
		}

		/// <summary>
		/// Index 0 writes BMP and index 2 JPEG; the source is itself a JPEG, so AssertPage needs
		/// the wide tolerance of 40.
		/// </summary>
		[Theory]
		[InlineData(0, "bmp")]
		[InlineData(2, "jpg")]
		public void EachOutputTypeWritesItsFormat(int type, string ext){
			using(Harness h = new Harness()){
				h.Page("p.jpeg", 100, 60, Marks, ImageFormat.Jpeg);

				List<TaskData> rows = h.Run(type);

				Assert.EndsWith("Finished", rows[0].message);
				string path = Path.Combine(h.Dest, "p." + ext);
				AssertPage(path, 40);
				using(Image img = Image.FromFile(path)){
					// RawFormat reflects the encoder that actually wrote the file, not just its
					// extension.
					Assert.Equal(ext == "bmp" ? ImageFormat.Bmp : ImageFormat.Jpeg, img.RawFormat);
				}
			}
		}

		[Fact]
		public void JpegQualityFollowsTheChosenType(){
			// sizes[0] holds the output of type 2, sizes[1] that of type 3.
			long[] sizes = new long[2];
			for(int i = 0; i < 2; i++){
				using(Harness h = new Harness()){
					// Dense alternating black and blue diagonals give the encoder much detail, so
					// the quality setting moves the file size clearly.
					h.Page("p.png", 300, 200, g => {
						for(int x = 0; x < 300; x += 3){
							g.DrawLine(x % 2 == 0 ? Pens.Black : Pens.Blue, x, 0, 300 - x, 200);
						}
					});
					h.Run(2 + i);
					sizes[i] = new FileInfo(Path.Combine(h.Dest, "p.jpg")).Length;
				}
			}
			// Type 2 must yield the larger file, i.e. the higher JPEG quality of the two.
			Assert.True(sizes[0] > sizes[1], sizes[0] + " <= " + sizes[1]);
		}

		[Fact]
		public void ExistingOutputIsSkippedAndKeptOnThisRunAndTheNext(){
			using(Harness h = new Harness()){
				h.Page("p.png", 100, 60, Marks);
				h.Page("q.png", 100, 60, Marks);
				// A q.bmp with text content stands for earlier output in the destination; it must
				// survive both runs unchanged.
				Directory.CreateDirectory(h.Dest);
				File.WriteAllText(Path.Combine(h.Dest, "q.bmp"), "earlier");

				List<TaskData> rows = h.Run(0);

				Assert.Contains(rows, r => r.message == "p.png : Finished");
				Assert.Contains(rows, r => r.message == "q.png : Skipped (already exists)");
				Assert.Equal("earlier", File.ReadAllText(Path.Combine(h.Dest, "q.bmp")));

				// Each row is repainted once it reads skipped.
				bool repainted = false;
				// The handler runs on every invalidation and overwrites repainted each time, so it
				// ends true only if the latest invalidation came when both rows already read
				// skipped.
				h.Get<ListBoxEx>("lstTask").Invalidated += (s, e) => repainted = h.Rows().Count == 2 && h.Rows().TrueForAll(r => r.message.EndsWith("Skipped (already exists)"));
				// The second run finds both outputs present, so both rows are skipped.
				rows = h.Run(0);

				Assert.Equal(2, rows.Count);
				Assert.All(rows, r => Assert.EndsWith("Skipped (already exists)", r.message));
				Assert.True(repainted);
			}
		}

		[Fact]
		public void TransparentPixelsOfAnRgbaPageAreBlendedOverWhite(){
			using(Harness h = new Harness()){
				Directory.CreateDirectory(h.Src);
				// 32bpp ARGB so a half-transparent corner can be stored in the PNG.
				using(Bitmap b = new Bitmap(100, 60, PixelFormat.Format32bppArgb)){
					using(Graphics g = Graphics.FromImage(b)){
						g.Clear(Color.White);
						Marks(g);
						// SourceCopy writes the alpha-128 black as is, instead of blending it onto
						// the white already drawn.
						g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
						g.FillRectangle(new SolidBrush(Color.FromArgb(128, 0, 0, 0)), 0, 0, 5, 5);
					}
					b.Save(Path.Combine(h.Src, "p.png"), ImageFormat.Png);
				}

				h.Run(1);

				string path = Path.Combine(h.Dest, "p.png");
				AssertPage(path, 0);
				using(Bitmap b = Harness.Load(path)){
					// Black at alpha 128 over white gives 255 - 128 = 127 per channel; tolerance 1
					// allows for rounding.
					AssertNear(Color.FromArgb(127, 127, 127), b.GetPixel(2, 2), 1);
				}
			}
		}

		/// <summary>
		/// An 8-bit page whose palette entry k is the gray k, or 255 - k when reversed: white paper
		/// with a dark mark (gray 20) and a mid-gray one (gray 128), where Marks draws its two.
		/// </summary>
		[Theory]
		[InlineData(1, false)]
		[InlineData(0, false)]
		[InlineData(1, true)]
		public void EightBitGrayPageKeepsItsGrays(int type, bool reversed){
			using(Harness h = new Harness()){
				Directory.CreateDirectory(h.Src);
				using(Bitmap b = new Bitmap(100, 60, PixelFormat.Format8bppIndexed)){
					ColorPalette palette = b.Palette;
					// Entry i shows gray i, or 255 - i when reversed; the index bytes below are
					// reversed the same way, so the shown grays are identical either way.
					for(int i = 0; i < 256; i++){
						int v = reversed ? 255 - i : i;
						palette.Entries[i] = Color.FromArgb(v, v, v);
					}
					b.Palette = palette;
					BitmapData data = b.LockBits(new Rectangle(0, 0, 100, 60), ImageLockMode.WriteOnly, b.PixelFormat);
					byte[] row = new byte[data.Stride];
					for(int y = 0; y < 60; y++){
						for(int x = 0; x < 100; x++){
							// Gray 20 fills the area of Marks' black block, gray 128 that of its
							// red block, and 255 the rest.
							int gray = x >= 10 && x < 30 && y >= 10 && y < 40 ? 20 : x >= 50 && x < 80 && y >= 20 && y < 30 ? 128 : 255;
							row[x] = (byte)(reversed ? 255 - gray : gray);
						}
						// Each row starts at y * Stride in the locked bits, and row is Stride
						// bytes long, so padding beyond the 100 pixels is copied too.
						System.Runtime.InteropServices.Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
					}
					b.UnlockBits(data);
					b.Save(Path.Combine(h.Src, "p.bmp"), ImageFormat.Bmp);
				}

				h.Run(type);

				// Index 1 writes PNG and 0 writes BMP; tolerance 0 demands the grays come through
				// exactly, straight palette or reversed.
				using(Bitmap b = Harness.Load(Path.Combine(h.Dest, type == 1 ? "p.png" : "p.bmp"))){
					AssertNear(Color.FromArgb(20, 20, 20), b.GetPixel(20, 25), 0);
					AssertNear(Color.FromArgb(128, 128, 128), b.GetPixel(65, 25), 0);
					AssertNear(Color.White, b.GetPixel(90, 50), 0);
				}
			}
		}

		[Fact]
		public void PageWhoseReducedSizeRoundsDownIsConverted(){
			using(Harness h = new Harness()){
				// A full-width black band along the bottom gives the 1100x1541 page some content.
				h.Page("p.png", 1100, 1541, g => g.FillRectangle(Brushes.Black, 0, 1500, 1100, 41));
				h.Check("rdoRotateManual");

				List<TaskData> rows = h.Run(0);

				Assert.EndsWith("Finished", rows[0].message);
			}
		}
	}
}
