/*
 * Drives the PreviewForm directly: Show writes an 800x400 page and drops it on the preview, Drag
 * raises mouse down, move and up, and Pixel reads one pixel of a fresh paint. Tests check the
 * fitted page with its grid, rotation through the numRotate box and through a dragged handle, and
 * a trim frame that follows both its handles and the trim boxes.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZisuiC.Tests {
	/// <summary>
	/// The preview's client area is 400x500, so an 800x400 page is shown at 400x200 in the
	/// rectangle (0, 150)-(400, 350), with grid lines every 10 pixels from its corner.
	/// </summary>
	public class PreviewTests {
		static PreviewForm Show(Harness h, Color page){
			string path = Path.Combine(h.Dir, "page.png");
			using(Bitmap b = new Bitmap(800, 400)){
				using(Graphics g = Graphics.FromImage(b)){
					g.Clear(page);
				}
				b.Save(path);
			}
			PreviewForm preview = h.Preview;
			// The coordinates in these tests rely on this client size.
			Assert.Equal(new Size(400, 500), preview.ClientSize);
			Harness.Raise(preview, "OnDragDrop", Harness.Drop(path));
			return preview;
		}

		static void Drag(PreviewForm preview, int x0, int y0, int x1, int y1){
			// Down and up carry a click count of 1 and the move 0, all with the left button held.
			Harness.Raise(preview, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x0, y0, 0));
			Harness.Raise(preview, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x1, y1, 0));
			Harness.Raise(preview, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
		}

		static Color Pixel(PreviewForm preview, int x, int y){
			using(Bitmap b = Harness.Paint(preview)){
				return b.GetPixel(x, y);
			}
		}

		[Fact]
		public void DroppedImageIsShownToFitWithAGridUntilDoubleClicked(){
			using(Harness h = new Harness()){
				PreviewForm preview = Show(h, Color.Black);
				using(Bitmap b = Harness.Paint(preview)){
					// (200,140) is just above the shown page and (200,355) just below it, so both
					// stay transparent.
					Assert.Equal(0, b.GetPixel(200, 140).A);
					Assert.Equal(Color.Black.ToArgb(), b.GetPixel(15, 165).ToArgb());
					// x 10 lies on the first grid line from the page's left edge, so it is not
					// pure black.
					Assert.True(b.GetPixel(10, 165).R > 0);
					Assert.Equal(Color.Black.ToArgb(), b.GetPixel(395, 345).ToArgb());
					Assert.Equal(0, b.GetPixel(200, 355).A);
				}

				Harness.Raise(preview, "OnDoubleClick", System.EventArgs.Empty);

				// After the double click that point is no longer painted.
				Assert.Equal(0, Pixel(preview, 15, 165).A);
			}
		}

		[Fact]
		public void ManualRotationTurnsTheImageAndItsHandleSetsTheAngle(){
			using(Harness h = new Harness()){
				PreviewForm preview = Show(h, Color.Black);
				h.Check("rdoRotateManual");
				h.Set("numRotate", 30);

				// (3,153) lies in the page's top-left corner; with the page turned 30 degrees it
				// reads white instead of black.
				Assert.Equal(Color.White.ToArgb(), Pixel(preview, 3, 153).ToArgb());

				// At 30 degrees the handle stands 50 pixels from the centre (200, 250), at (225, 206).
				Drag(preview, 225, 206, 250, 250);

				// Dragging the handle to (250,250), straight right of the centre, sets 90 degrees.
				Assert.Equal(90m, h.Get<NumericUpDown>("numRotate").Value);
			}
		}

		[Fact]
		public void TrimFrameFollowsItsHandlesAndTheTrimBoxes(){
			using(Harness h = new Harness()){
				PreviewForm preview = Show(h, Color.White);
				h.Check("rdoTrimManual");

				// Moving the frame's top-left corner by 40 and 20 pixels is 10 percent of the
				// 400x200 shown page each way.
				Drag(preview, 0, 150, 40, 170);

				Assert.Equal(10m, h.Get<NumericUpDown>("numLeft").Value);
				Assert.Equal(10m, h.Get<NumericUpDown>("numTop").Value);

				h.Set("numLeft", 25);

				// With left at 25 percent, x 100 is on the frame's left edge, which is painted
				// dark.
				Assert.True(Pixel(preview, 100, 250).R < 100);

				// The left edge's handle, dragged past the right edge, stops just inside it.
				Drag(preview, 100, 259, 450, 259);

				// Left stops a tenth below right, which stays at 100.
				Assert.Equal(99.9m, h.Get<NumericUpDown>("numLeft").Value);
				Assert.Equal(100m, h.Get<NumericUpDown>("numRight").Value);
			}
		}
	}
}
