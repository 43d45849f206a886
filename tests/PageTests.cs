/*
 * Checks automatic and manual rotation and both kinds of trimming on drawn pages. Bars draws
 * twelve 600x4 black bars on a 1000x1000 page, optionally turned a further 90 degrees, and Tilt
 * measures their angle from a saved file by fitting a line, so the same measure reads source and
 * output. Run(1) writes PNG, so outputs keep the source names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace ZisuiC.Tests {
	public class PageTests {
		/// <summary>Twelve dark text-like bars, 600 by 4 pixels, turned about the page centre.</summary>
		static Action<Graphics> Bars(float degrees, bool vertical){
			return g => {
				// Rotates about the page centre; in turned coordinates the bars span x -300 to 300
				// and y -240 to 204.
				g.TranslateTransform(500, 500);
				g.RotateTransform(degrees + (vertical ? 90 : 0));
				for(int i = 0; i < 12; i++){
					g.FillRectangle(Brushes.Black, -300, -240 + i * 40, 600, 4);
				}
			};
		}

		/// <summary>
		/// The bars' tilt in degrees, clockwise on screen positive: the slope of the dark pixels'
		/// mean row across the columns (or of their mean column down the rows, for vertical bars).
		/// </summary>
		static double Tilt(string path, bool vertical){
			using(Bitmap b = Harness.Load(path)){
				double sx = 0, sy = 0, sxx = 0, sxy = 0;
				int n = 0;
				// Samples every tenth column from 300 to 700, inside the bars' 600-pixel length,
				// over rows 150 to 849, which hold all the bars at small tilts.
				for(int u = 300; u <= 700; u += 10){
					double sum = 0;
					int count = 0;
					for(int v = 150; v < 850; v++){
						Color c = vertical ? b.GetPixel(v, u) : b.GetPixel(u, v);
						// Dark means red below 128.
						if(c.R < 128){
							sum += v;
							count++;
						}
					}
					// Mean position of the dark pixels in this column; it moves with the bars, so
					// its drift across columns gives their slope.
					double m = sum / count;
					sx += u; sy += m; sxx += u * u; sxy += u * m;
					n++;
				}
				// Least-squares slope of the mean row against the column.
				double slope = (n * sxy - sx * sy) / (n * sxx - sx * sx);
				// Vertical bars are read transposed, so the sign is flipped to keep clockwise
				// positive for both orientations.
				return Math.Atan(slope) * 180 / Math.PI * (vertical ? -1 : 1);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AutoRotationLevelsATiltedPage(bool vertical){
			using(Harness h = new Harness()){
				// A tilt of -2 degrees, inside the limit of 5 set next.
				h.Page("p.png", 1000, 1000, Bars(-2, vertical));
				h.Set("numRotateLimit", 5);

				List<TaskData> rows = h.Run(1);

				Assert.EndsWith("Finished", rows[0].message);
				// The source is measured first to confirm the drawn tilt before the output is
				// judged.
				Assert.InRange(Tilt(Path.Combine(h.Src, "p.png"), vertical), -2.2, -1.8);
				Assert.InRange(Tilt(Path.Combine(h.Dest, "p.png"), vertical), -0.2, 0.2);
			}
		}

		/// <summary>
		/// The first case lies past its 1-degree limit; the second, at 0.3 degrees, is inside its
		/// limit of 5 yet must be left as it is.
		/// </summary>
		[Theory]
		[InlineData(-2, 1)]
		[InlineData(-0.3, 5)]
		public void AutoRotationLeavesAPageTiltedPastTheLimitOrUnderHalfADegree(float tilt, double limit){
			using(Harness h = new Harness()){
				h.Page("p.png", 1000, 1000, Bars(tilt, false));
				h.Set("numRotateLimit", limit);

				h.Run(1);

				// The output must keep the source's tilt within 0.1 degree, i.e. no correction was
				// applied.
				Assert.InRange(Tilt(Path.Combine(h.Dest, "p.png"), false), tilt - 0.1, tilt + 0.1);
			}
		}

		[Fact]
		public void ManualRotationTurnsOddPagesBackWithReverse(){
			using(Harness h = new Harness()){
				h.Page("p1.png", 1000, 1000, Bars(0, false));
				h.Page("p2.png", 1000, 1000, Bars(0, false));
				h.Check("rdoRotateManual");
				h.Set("numRotate", 3);
				// With Reverse checked, p1 must come out turned +3 degrees and p2 -3, as measured
				// below.
				h.Get<System.Windows.Forms.CheckBox>("chkReverse").Checked = true;

				h.Run(1);

				Assert.InRange(Tilt(Path.Combine(h.Dest, "p1.png"), false), 2.8, 3.2);
				Assert.InRange(Tilt(Path.Combine(h.Dest, "p2.png"), false), -3.2, -2.8);
			}
		}
	
		[Fact]
		public void AutoTrimCutsTheCornersTheRotationTurnedIn(){
			using(Harness h = new Harness()){
				h.Page("p.png", 400, 300, g => g.Clear(Color.Black));
				h.Check("rdoRotateManual");
				h.Set("numRotate", 5);
				h.Check("rdoTrimAuto");

				h.Run(1);

				using(Bitmap b = Harness.Load(Path.Combine(h.Dest, "p.png"))){
					// Turning a 400x300 page by 5 degrees and trimming it must yield 372x266,
					// smaller on both sides than the source.
					Assert.Equal(new Size(372, 266), b.Size);
				}
			}
		}

		[Fact]
		public void ManualTrimCutsToTheBoxesInPercent(){
			using(Harness h = new Harness()){
				h.Page("p.png", 400, 300, g => g.FillRectangle(Brushes.Black, 40, 60, 20, 20));
				h.Check("rdoTrimManual");
				// Right and bottom are raised first so left and top stay below them; 10 to 60
				// percent of 400 is 200 wide and 20 to 90 percent of 300 is 210 high.
				h.Set("numRight", 60);
				h.Set("numBottom", 90);
				h.Set("numLeft", 10);
				h.Set("numTop", 20);

				h.Run(1);

				using(Bitmap b = Harness.Load(Path.Combine(h.Dest, "p.png"))){
					Assert.Equal(new Size(200, 210), b.Size);
					// The cut starts at (40, 60), 10 percent of 400 and 20 percent of 300, so the
					// black square moves to (0,0)-(20,20); (5,5) lies inside it and (30,30) past
					// it.
					Assert.Equal(Color.Black.ToArgb(), b.GetPixel(5, 5).ToArgb());
					Assert.Equal(Color.White.ToArgb(), b.GetPixel(30, 30).ToArgb());
				}
			}
		}
	}
}
