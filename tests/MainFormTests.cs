/*
 * Tests the main window through a Harness: its layout and the preview beside it, folder selection
 * by dialog and by drop, warnings for bad folders, how the option radios enable their fields and
 * keep trim edges apart, and cancelling a run. Dialogs are answered by a WinForms timer that fires
 * while the test pumps messages or while a modal dialog runs its own loop. Painted output is
 * checked with Drawn, which treats any non-transparent pixel as drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace ZisuiC.Tests {
	public class MainFormTests {
		/// <summary>
		/// True if any pixel in area has non-zero alpha; Harness.Paint starts from a transparent
		/// bitmap, so that means something was painted there.
		/// </summary>
		static bool Drawn(Bitmap b, Rectangle area){
			for(int y = area.Top; y < area.Bottom; y++){
				for(int x = area.Left; x < area.Right; x++){
					if(b.GetPixel(x, y).A != 0){
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>Closes the next dialog that opens over the forms, with its accept button or Cancel.</summary>
		static List<Form> AnswerDialogs(bool accept){
			List<Form> seen = new List<Form>();
			// A WinForms timer ticks on the UI thread, also inside a modal dialog's message loop,
			// so it can act while PerformClick is blocked showing the dialog.
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += (s, e) => {
				foreach(Form f in Application.OpenForms){
					// Only modal forms not handled before count; the first one found is answered
					// and the timer stops, so each call answers exactly one dialog.
					if(f.Modal && !seen.Contains(f)){
						seen.Add(f);
						if(accept && f.AcceptButton != null){
							f.AcceptButton.PerformClick();
						}else{
							f.Close();
						}
						timer.Stop();
						return;
					}
				}
			};
			timer.Start();
			// The list is filled later by the timer; callers read it after the dialog has closed.
			return seen;
		}

		[Fact]
		public void StartShowsTheWindowAndThePreviewBesideIt(){
			using(Harness h = new Harness()){
				Rectangle client = h.Form.ClientRectangle;
				List<Rectangle> placed = new List<Rectangle>();
				foreach(string name in new string[]{ "pnlConfig", "lstTask", "pgb", "btnRun", "pctFanbox" }){
					Control c = h.Get<Control>(name);
					Assert.True(c.Visible, name);
					// Each control must lie inside the client area and overlap none placed before
					// it.
					Assert.True(client.Contains(c.Bounds), name);
					Assert.DoesNotContain(placed, r => r.IntersectsWith(c.Bounds));
					placed.Add(c.Bounds);
				}
				Assert.NotNull(h.Get<PictureBox>("pctFanbox").BackgroundImage);
				Assert.Equal("Run", h.RunButton.Text);

				PreviewForm preview = h.Preview;
				Assert.Same(h.Form, preview.Owner);
				Assert.True(preview.Visible);
				// The preview's left edge is past the main form's middle.
				Assert.True(preview.Left > h.Form.Left + h.Form.Width / 2);
				using(Bitmap b = Harness.Paint(preview)){
					// A 20-pixel band across the middle of the empty preview must hold some
					// drawing.
					Assert.True(Drawn(b, new Rectangle(0, b.Height / 2 - 10, b.Width, 20)));
				}
			}
		}

		[Fact]
		public void FolderButtonsAndDropsFillTheBoxes(){
			using(Harness h = new Harness()){
				Directory.CreateDirectory(h.Src);
				TextBox src = h.Get<TextBox>("txtSrc");
				// Two trailing separators; after the dialog is accepted the box holds the folder
				// with just one.
				src.Text = h.Src + Path.DirectorySeparatorChar + Path.DirectorySeparatorChar;
				List<Form> dialogs = AnswerDialogs(true);
				h.Get<Button>("btnSrc").PerformClick();
				Assert.Single(dialogs);
				Assert.Equal(h.Src + Path.DirectorySeparatorChar, src.Text);

				TextBox dest = h.Get<TextBox>("txtDest");
				// A dropped path that does not exist leaves the box empty.
				Harness.Raise(dest, "OnDragDrop", Harness.Drop(Path.Combine(h.Dir, "none")));
				Assert.Equal("", dest.Text);
				Harness.Raise(dest, "OnDragDrop", Harness.Drop(h.Src));
				Assert.Equal(h.Src, dest.Text);
			}
		}

		[Fact]
		public void MissingSourceOrDestinationWarnsAndStartsNothing(){
			using(Harness h = new Harness()){
				string file = Path.Combine(h.Dir, "file");
				File.WriteAllText(file, "");
				// The last destination can't be made, which shows only once the run has begun.
				foreach(string dest in new string[]{ h.Dest, "", Path.Combine(file, "out") }){
					// Source pages are written only after the first pass, so that pass meets a
					// missing source folder; the second has an empty destination.
					if(dest != h.Dest){
						h.Page("p.png", 10, 10, g => {});
					}
					h.Get<TextBox>("txtSrc").Text = h.Src;
					h.Get<TextBox>("txtDest").Text = dest;
					List<Form> dialogs = AnswerDialogs(false);
					h.RunButton.PerformClick();
					// Waits until the warning has appeared and the button is idle again.
					Harness.Pump(() => dialogs.Count == 1 && h.RunButton.Text == "Run", 30000);
					Assert.Equal("Information", Assert.Single(dialogs).Text);
					Assert.True(h.Get<Panel>("pnlConfig").Enabled);
					Assert.Empty(h.Rows());
				}
				// None of the three passes left the destination folder behind.
				Assert.False(Directory.Exists(h.Dest));
			}
		}

		[Fact]
		public void OptionRadiosEnableTheirOwnFieldsAndTrimEdgesStayApart(){
			using(Harness h = new Harness()){
				Assert.True(h.Get<NumericUpDown>("numRotateLimit").Enabled);
				Assert.False(h.Get<NumericUpDown>("numRotate").Enabled);
				Assert.False(h.Get<Panel>("pnlTrimRect").Enabled);
				h.Check("rdoRotateManual");
				h.Check("rdoTrimManual");
				Assert.False(h.Get<NumericUpDown>("numRotateLimit").Enabled);
				Assert.True(h.Get<NumericUpDown>("numRotate").Enabled);
				Assert.True(h.Get<CheckBox>("chkReverse").Enabled);
				Assert.True(h.Get<Panel>("pnlTrimRect").Enabled);
				h.Check("rdoTrimAuto");
				Assert.False(h.Get<Panel>("pnlTrimRect").Enabled);

				h.Set("numLeft", 50);
				h.Set("numRight", 30);
				// Left 50 against right 30 is pulled to 29.9, a tenth under the opposite edge; top
				// 45 against bottom 40 likewise becomes 39.9.
				Assert.Equal(29.9m, h.Get<NumericUpDown>("numLeft").Value);
				h.Set("numBottom", 40);
				h.Set("numTop", 45);
				Assert.Equal(39.9m, h.Get<NumericUpDown>("numTop").Value);
			}
		}

		[Fact]
		public void CancelStopsTheRunAndMarksUnfinishedRows(){
			using(Harness h = new Harness()){
				for(int i = 0; i < 8; i++){
					// Eight large pages keep the run busy long enough to cancel it midway.
					h.Page("p" + i + ".png", 1600, 1600, g => g.FillRectangle(Brushes.Black, 100, 100, 1400, 20));
				}
				h.Get<TextBox>("txtSrc").Text = h.Src;
				h.Get<TextBox>("txtDest").Text = h.Dest;
				h.RunButton.PerformClick();
				Assert.Equal("Cancel", h.RunButton.Text);
				// Cancels only once some row shows progress, so work has begun.
				Harness.Pump(() => h.Rows().Exists(r => r.progress > 0), 30000);

				h.RunButton.PerformClick();

				// The test host outlives an exception that ends the run's thread; the program does
				// not. The run's token shows that the thread caught the abort, wrapped or not.
				ParallelOptions po = (ParallelOptions)typeof(MainForm).GetField("po", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(h.Form);
				Assert.True(po.CancellationToken.IsCancellationRequested);
				Assert.Equal("Run", h.RunButton.Text);
				Assert.True(h.Get<Panel>("pnlConfig").Enabled);
				// Rows already in flight may still finish; every row must end Finished or
				// Canceled, and at least one Canceled.
				Harness.Pump(() => h.Rows().TrueForAll(r => r.message.EndsWith("Finished") || r.message.EndsWith("Canceled")), 30000);
				Assert.Contains(h.Rows(), r => r.message.EndsWith("Canceled"));
				// Fewer than eight outputs shows the run stopped early.
				Assert.True(Directory.GetFiles(h.Dest).Length < 8);
			}
		}
	}
}
