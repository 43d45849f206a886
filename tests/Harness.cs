/*
 * Drives the real MainForm from tests: each Harness shows a form over a fresh temp folder, writes
 * source pages under Src, fills the form's boxes and clicks Run, then pumps messages until the
 * button reads Run again and returns the task list's rows. Controls are reached by name through
 * Get, and protected event methods are invoked by reflection through Raise, so painting, drops and
 * mouse moves happen without real input. Dispose closes the form and deletes the folder; parallel
 * test runs are disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZisuiC.Tests {
	/// <summary>
	/// A MainForm shown as Program.Main shows it, with its PreviewForm, and a scratch folder.
	/// </summary>
	sealed class Harness : IDisposable {
		public readonly MainForm Form = new MainForm();
		/// <summary>
		/// A GUID without hyphens gives every harness its own folder under the temp path.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public Harness(){
			Directory.CreateDirectory(Dir);
			Form.Show();
			// Lets the shown form and its owned preview handle pending messages before tests
			// inspect them.
			Application.DoEvents();
		}

		public string Src { get { return Path.Combine(Dir, "src"); } }
		public string Dest { get { return Path.Combine(Dir, "dest"); } }
		/// <summary>
		/// The preview is taken as the first form the main window owns.
		/// </summary>
		public PreviewForm Preview { get { return (PreviewForm)Form.OwnedForms[0]; } }
		public Button RunButton { get { return Get<Button>("btnRun"); } }

		public T Get<T>(string name) where T : Control {
			// Searches nested controls too; an unknown name fails with IndexOutOfRangeException on
			// the empty result.
			return (T)Form.Controls.Find(name, true)[0];
		}

		public void Check(string name){
			Get<RadioButton>(name).Checked = true;
		}

		public void Set(string name, double value){
			// NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
			// Maximum.
			Get<NumericUpDown>(name).Value = (decimal)value;
		}

		/// <summary>Writes a white page under the source folder with draw's marks on it.</summary>
		public string Page(string rel, int w, int h, Action<Graphics> draw, ImageFormat format = null){
			string path = Path.Combine(Src, rel);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using(Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb)){
				using(Graphics g = Graphics.FromImage(b)){
					g.Clear(Color.White);
					draw(g);
				}
				// PNG unless a format is given; the extension in rel does not choose the format.
				b.Save(path, format ?? ImageFormat.Png);
			}
			return path;
		}

		/// <summary>Clicks Run and pumps messages until the window is idle again.</summary>
		public List<TaskData> Run(int type){
			Get<TextBox>("txtSrc").Text = Src;
			Get<TextBox>("txtDest").Text = Dest;
			Get<ComboBox>("cmbType").SelectedIndex = type;
			RunButton.PerformClick();
			// The run is over once the button text goes from Cancel back to Run; 60 seconds bound
			// the wait.
			Pump(() => RunButton.Text == "Run", 60000);
			return Rows();
		}

		public List<TaskData> Rows(){
			List<TaskData> rows = new List<TaskData>();
			foreach(object o in Get<ListBoxEx>("lstTask").Items){
				rows.Add((TaskData)o);
			}
			return rows;
		}

		/// <summary>
		/// Pumps messages every 5 ms so the form's events and progress updates run on this thread,
		/// and throws TimeoutException once timeout milliseconds pass with until still false.
		/// </summary>
		public static void Pump(Func<bool> until, int timeout){
			DateTime end = DateTime.Now.AddMilliseconds(timeout);
			while(!until()){
				if(DateTime.Now > end){
					throw new TimeoutException();
				}
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}

		/// <summary>Calls one of a control's protected event methods, as a window message would.</summary>
		public static void Raise(Control c, string method, EventArgs e){
			// The method is found by name and by the exact runtime type of e, so e must be the
			// type the method declares, such as PaintEventArgs for OnPaint.
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[]{ e.GetType() }, null).Invoke(c, new object[]{ e });
		}

		/// <summary>Renders a form's own painting into a bitmap.</summary>
		public static Bitmap Paint(Form form){
			// A new Bitmap starts fully transparent, so pixels the form never paints keep alpha 0.
			Bitmap canvas = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
			using(Graphics g = Graphics.FromImage(canvas)){
				Raise(form, "OnPaint", new PaintEventArgs(g, form.ClientRectangle));
			}
			return canvas;
		}

		public static DragEventArgs Drop(string path){
			return new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[]{ path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
		}

		public static Bitmap Load(string path){
			using(Image img = Image.FromFile(path)){
				// Copying into a new Bitmap lets the Image be disposed, which releases the file so
				// the folder can be deleted later.
				return new Bitmap(img);
			}
		}

		public void Dispose(){
			Form.Close();
			Form.Dispose();
			Directory.Delete(Dir, true);
		}
	}
}
