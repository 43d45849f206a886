/*
 * Converts every image under a source folder tree into BMP, PNG or JPEG copies under a destination
 * folder, optionally straightening each page by a detected or fixed angle and trimming its edges.
 * OnClickRun copies the form's settings into a ConvParam and starts a worker thread running
 * ConvThread, which lists and sorts the files, then has Parallel.For run ConvFile once per index.
 * All ConvFile calls share convfiles, cparam and the interlocked total counter. Each call loads
 * the image into a bottom-up pixel buffer, rotates and crops it, and writes it through the native
 * JPEG writer or a GDI+ bitmap. The Run button doubles as Cancel by aborting the worker.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace ZisuiC
{
	public class MainForm : Form
	{
		/// <summary>
		/// Settings captured once per run before the worker starts and then only read by the
		/// parallel ConvFile calls; NaN in rotate marks automatic angle detection.
		/// </summary>
		class ConvParam
		{
			public string src;
			public string dest;
			/// <summary>
			/// Output type, the combo box index: 1 gives PNG, 2 and 3 give JPEG at quality 90 and
			/// 80, anything else gives BMP.
			/// </summary>
			public int type;
			public int trim_type;
			/// <summary>
			/// Trim edges as percentages of page width and height, read only when trim_type is 2.
			/// </summary>
			public float top, left, bottom, right;
			public float rotate;
			/// <summary>
			/// In manual rotation, negates the angle for odd indices of the sorted file list.
			/// </summary>
			public bool reverse;
			/// <summary>
			/// Passed to GetSlope as its limit when the angle is detected.
			/// </summary>
			public double limit;
		}
		PreviewForm pvform;
		IntPtr handle;
		/// <summary>
		/// Null when creating the taskbar object failed in OnLoad; SetProgressVal checks this
		/// before each taskbar call.
		/// </summary>
		ITaskbarList3 taskbar;
		/// <summary>
		/// Non-null while a run is active; ExitThread and OnClickRun use this to decide between
		/// cancelling and starting.
		/// </summary>
		Thread thread;
		ConvParam cparam;
		/// <summary>
		/// Files started so far, raised with Interlocked by parallel ConvFile calls and shown as
		/// the progress bar value.
		/// </summary>
		int total;
		ParallelOptions po;
		string[] convfiles;
		/// <summary>
		/// Set while OnTrimValueChanged adjusts a box, so the ValueChanged it raises returns at
		/// once.
		/// </summary>
		bool trim_lock;
		private System.Windows.Forms.Panel pnlConfig;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Button btnDest;
		private System.Windows.Forms.Button btnSrc;
		private System.Windows.Forms.TextBox txtDest;
		private System.Windows.Forms.TextBox txtSrc;
		private System.Windows.Forms.Label lblDest;
		private System.Windows.Forms.Label lblSrc;
		internal System.Windows.Forms.ProgressBar pgb;
		internal System.Windows.Forms.Button btnRun;
		private ListBoxEx lstTask;
		private System.Windows.Forms.Label lblTrim;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel pnlTrimRect;
		private System.Windows.Forms.Label lblBottom;
		private System.Windows.Forms.Label lblTop;
		private System.Windows.Forms.Label lblRight;
		private System.Windows.Forms.Label lblLeft;
		private System.Windows.Forms.RadioButton rdoTrimAuto;
		private System.Windows.Forms.Panel pnlRotate;
		private System.Windows.Forms.RadioButton rdoRotateAuto;
		private System.Windows.Forms.Label lblRotate;
		internal System.Windows.Forms.NumericUpDown numBottom;
		internal System.Windows.Forms.NumericUpDown numTop;
		internal System.Windows.Forms.NumericUpDown numRight;
		internal System.Windows.Forms.NumericUpDown numLeft;
		internal System.Windows.Forms.NumericUpDown numRotate;
		internal System.Windows.Forms.RadioButton rdoTrimManual;
		internal System.Windows.Forms.RadioButton rdoRotateManual;
		private System.Windows.Forms.RadioButton rdoTrimNone;
		private System.Windows.Forms.Label lblRLimit;
		internal System.Windows.Forms.NumericUpDown numRotateLimit;
		private System.Windows.Forms.Label lblReverse;
		private System.Windows.Forms.CheckBox chkReverse;
		private System.Windows.Forms.Label lblRAngle;
		private System.Windows.Forms.PictureBox pctFanbox;
		private IContainer components;
		/// <summary>
		/// Native JPEG writers for 32-bit and 64-bit processes; row takes the buffer stride and
		/// gray is true for 8-bit buffers.
		/// </summary>
		[DllImport("jpeg.dll")]
		static extern bool SaveAsJpeg(
			[MarshalAs(UnmanagedType.LPWStr)]
			string filename,
			int quality, bool gray,
			int row, int width, int height, IntPtr buf);
		[DllImport("jpeg64.dll")]
		static extern bool SaveAsJpeg64(
			[MarshalAs(UnmanagedType.LPWStr)]
			string filename,
			int quality, bool gray,
			int row, int width, int height, IntPtr buf);

		public MainForm()
		{
			InitializeComponent();
			// Starts on the first output type, BMP, so SelectedIndex is never -1 when a run reads
			// it.
			cmbType.SelectedIndex = 0;
			SetButtonText(Properties.Resources.str_Run);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// If the taskbar object cannot be created, progress is shown only in the form's bar.
			try
			{
				this.handle = this.Handle;
				this.taskbar = new TaskbarListClass();
				this.taskbar.SetProgressState(this.Handle, TBPFLAG.TBPF_NORMAL);
			}
			catch (Exception)
			{
				this.taskbar = null;
			}
			// Running both handlers once matches the enabled controls to the default choices of
			// automatic rotation and no trim.
			OnRotateChecked(this, e);
			OnTrimChecked(this, e);

			pvform = new PreviewForm(this);
			pvform.Left = this.Right - 10;
			pvform.Top = this.Top + 10;
			pvform.Show(this);
		}

		/// <summary>
		/// Shared by both browse buttons; sender selects which text box seeds the dialog and
		/// receives the result.
		/// </summary>
		private void OnClickFolder(object sender, EventArgs e)
		{
			string path;
			if (sender == this.btnSrc)
			{
				path = this.txtSrc.Text;
			}
			else
			{
				path = this.txtDest.Text;
			}

			FolderBrowserDialog dlg = new FolderBrowserDialog();
			if (Directory.Exists(path))
			{
				dlg.SelectedPath = path;
			}
			if (dlg.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}

			// Normalizes to exactly one trailing separator, so "C:\Pics\\" becomes "C:\Pics\".
			string ret = dlg.SelectedPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (sender == this.btnSrc)
			{
				this.txtSrc.Text = ret;
			}
			else
			{
				this.txtDest.Text = ret;
			}
		}

		private void OnDragEnterFolder(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
				// Only a drop whose first item is an existing folder gets the Copy effect;
				// otherwise the effect stays None and the drop is refused.
				if (files.Length >= 1 && Directory.Exists(files[0]))
				{
					e.Effect = DragDropEffects.Copy;
				}
			}
		}

		private void OnDragDropFolder(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
				if (files.Length >= 1 && Directory.Exists(files[0]))
				{
					((TextBox)sender).Text = files[0];
				}
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			ExitThread();
			base.OnClosing(e);
		}

		private void SetProgressText(TaskData task, string text)
		{
			task.progress = -1;
			task.icon = Properties.Resources.img_Prog;
			task.message = text;
			this.lstTask.RefreshLine(task);
		}

		delegate void PGBValHandler(int n);

		/// <summary>
		/// Marshals to the UI thread with Invoke, which blocks the worker until the bar is updated.
		/// </summary>
		private void SetProgressMax(int m)
		{
			if (this.pgb.InvokeRequired)
			{
				this.pgb.Invoke(new PGBValHandler(this.SetProgressMax), m);
				return;
			}
			this.pgb.Maximum = m;
		}

		private void SetProgressVal(int n)
		{
			if (this.pgb.InvokeRequired)
			{
				this.pgb.Invoke(new PGBValHandler(this.SetProgressVal), n);
				return;
			}
			this.pgb.Value = n;

			if (this.taskbar != null)
			{
				// Zero clears the taskbar indicator; any other value mirrors the bar's value
				// against its maximum.
				if (n == 0)
				{
					this.taskbar.SetProgressState(this.handle, TBPFLAG.TBPF_NOPROGRESS);
				}
				else
				{
					this.taskbar.SetProgressValue(this.handle, (ulong)this.pgb.Value, (ulong)this.pgb.Maximum);
				}
			}
		}

		/// <summary>
		/// Recursively collects files with image extensions, compared in lower case. A folder that
		/// denies access returns true, so its contents are skipped and the scan goes on; only a
		/// thread abort returns false and stops the run.
		/// </summary>
		static private bool EnumFiles(string dir, List<string> files, TaskData d)
		{
			try
			{
				string[] vs = Directory.GetFiles(dir, "*.*");
				foreach (string fs in vs)
				{
					string lower = Path.GetExtension(fs).ToLower();
					if (lower == ".jpg" || lower == ".jpeg" || lower == ".bmp" ||
						lower == ".png" || lower == ".gif" || lower == ".tiff" || lower == ".tif")
					{
						files.Add(fs);
					}
				}
				string[] vd = Directory.GetDirectories(dir);
				foreach (string ds in vd)
				{
					if (!EnumFiles(ds, files, d))
					{
						return false;
					}
				}
			}
			catch (ThreadAbortException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return true;
			}
			return true;
		}

		delegate void SetButtonTextHandler(string text);

		private void SetButtonText(string text)
		{
			if (this.btnRun.InvokeRequired)
			{
				this.btnRun.Invoke(new SetButtonTextHandler(this.SetButtonText), text);
				return;
			}
			this.btnRun.Text = text;
		}

		/// <summary>
		/// Returns true when a run was stopped. Join waits for the aborted worker to end before the
		/// controls are re-enabled and the bar is reset.
		/// </summary>
		private bool ExitThread()
		{
			if (this.thread != null)
			{
				this.thread.Abort();
				this.thread.Join();
				this.thread = null;

				this.pnlConfig.Enabled = true;
				this.SetProgressVal(0);
				SetButtonText(Properties.Resources.str_Run);
				return true;
			}
			return false;
		}

		private void OnClickRun(object sender, EventArgs e)
		{
			// A click during a run cancels it and starts nothing.
			if (this.ExitThread())
			{
				return;
			}

			this.lstTask.Items.Clear();
			// A single trailing separator lets ConvFile take srcname.Substring(src.Length) as the
			// relative path: "C:\in\" and "C:\in\a\b.jpg" give "a\b.jpg".
			string srcDir = this.txtSrc.Text.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string destDir = this.txtDest.Text.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// The source must exist, while the destination need only be non-empty because
			// ConvThread creates it; the raw text is tested since destDir always holds at least a
			// separator.
			string err = null;
			if (!Directory.Exists(srcDir))
			{
				err = string.Format(Properties.Resources.str_NoFolder, srcDir);
			}
			else if (string.IsNullOrEmpty(this.txtDest.Text))
			{
				err = Properties.Resources.str_DestFolder;
			}
			if (err != null)
			{
				MessageBox.Show(err, Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			this.pnlConfig.Enabled = false;
			SetButtonText(Properties.Resources.str_Cancel);
			this.thread = new Thread(this.ConvThread);
			this.cparam = new ConvParam();
			this.cparam.src = srcDir;
			this.cparam.dest = destDir;
			this.cparam.type = this.cmbType.SelectedIndex;
			this.cparam.limit = (double)this.numRotateLimit.Value;
			this.cparam.reverse = this.chkReverse.Checked;
			// NaN marks automatic mode; ConvFile tests the rotate field with float.IsNaN, so a NaN
			// angle must never come from the manual box.
			if (this.rdoRotateAuto.Checked)
			{
				this.cparam.rotate = float.NaN;
			}
			else
			{
				this.cparam.rotate = (float)this.numRotate.Value;
			}

			// Automatic trim stores NaN, but ConvFile's automatic branch computes margins from the
			// angle and does not read these fields.
			if (this.rdoTrimAuto.Checked)
			{
				cparam.top = cparam.left = cparam.bottom = cparam.right = float.NaN;
			}
			else
			{
				cparam.top = (float)this.numTop.Value;
				cparam.left= (float)this.numLeft.Value;
				cparam.bottom= (float)this.numBottom.Value;
				cparam.right= (float)this.numRight.Value;
			}
			// trim_type is 0 for none, 1 for automatic and 2 for manual; ConvFile relies on these
			// exact values.
			if (this.rdoTrimNone.Checked)
			{
				cparam.trim_type = 0;
			}
			else if(rdoTrimAuto.Checked)
			{
				cparam.trim_type = 1;
			}
			else
			{
				cparam.trim_type = 2;
			}
			this.thread.Start();
		}

		private void ConvThread()
		{
			CancellationTokenSource cts = new CancellationTokenSource();
			try
			{
				List<string> files = new List<string>();
				// A temporary list row shows the folder scan and is removed once the file list is
				// ready.
				TaskData task = lstTask.AppendTask(Properties.Resources.img_File);
				this.SetProgressText(task, Properties.Resources.str_GetDirs);
				if (!EnumFiles(cparam.src, files, task))
				{
					return;
				}
				// Sorting fixes each file's index, which decides the parity used by the reverse
				// option.
				files.Sort();
				convfiles = files.ToArray();
				lstTask.RemoveTask(task);
				total = 0;
				this.SetProgressMax(convfiles.Length);
				// A destination that cannot be created throws here and reaches the general catch
				// below.
				Directory.CreateDirectory(cparam.dest);
				this.po = new ParallelOptions();
				po.CancellationToken = cts.Token;
				po.MaxDegreeOfParallelism = Environment.ProcessorCount;
				// Blocks until every index is done; ConvFile catches its own exceptions, so one
				// failing file leaves the others running.
				Parallel.For(0, convfiles.Length, po, ConvFile);
				Invoke(new MethodInvoker(()=> {
					this.pnlConfig.Enabled = true;
					this.SetProgressVal(0);
					SetButtonText(Properties.Resources.str_Run);
					TaskbarFlash.Flash(this.handle);
				}));
				// Clearing the field marks the form idle, so the next Run click starts a new run.
				this.thread = null;
			}
			catch (ThreadAbortException)
			{
				cts.Cancel();
			}
			catch (TaskSchedulerException)
			{
				// Parallel.For wraps an abort that lands while this thread converts a file.
				cts.Cancel();
			}
			catch (Exception e)
			{
				// A destination that cannot be created is reported as the input checks report a
				// missing folder, and the window returns to idle.
				Invoke(new MethodInvoker(()=> {
					this.pnlConfig.Enabled = true;
					SetButtonText(Properties.Resources.str_Run);
					MessageBox.Show(e.Message, Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}));
				this.thread = null;
			}
		}

		/// <summary>
		/// Each call adds its own list row, and any failure is written to that row instead of
		/// escaping into Parallel.For.
		/// </summary>
		private unsafe void ConvFile(int index, ParallelLoopState pls)
		{
			TaskData task = null;
			string srcname = convfiles[index];
			string ofname = Path.GetFileName(srcname) + " : ";
			try
			{
				task = this.lstTask.AppendTask(Properties.Resources.img_Prog);
				task.pstate = pls;
				// Counted when a file starts, so the bar shows files begun rather than finished.
				this.SetProgressVal(Interlocked.Increment(ref this.total));

				string ext;
				switch (cparam.type)
				{
				case 1: ext = "png";  break;
				case 2:
				case 3: ext = "jpg";  break;
				default: ext = "bmp"; break;
				}
				// Mirrors the source tree: src "C:\in\", dest "D:\out\", file "C:\in\sub\p.tif"
				// and type 1 give "D:\out\sub\p.png".
				string dest = cparam.dest + Path.ChangeExtension(srcname.Substring(cparam.src.Length), ext);
				// An existing output is left untouched and the row marked skipped, so a repeated
				// run converts only missing files.
				if (File.Exists(dest))
				{
					task.progress = -1;
					task.icon    = Properties.Resources.img_Finish;
					task.message = ofname + Properties.Resources.str_Skipped;
					this.lstTask.Invalidate();
					return;
				}
				Directory.CreateDirectory(Path.GetDirectoryName(dest));
				task.message = ofname + Properties.Resources.str_LoadFile;
				Bitmap sp = (Bitmap)Image.FromFile(srcname);

				task.message = ofname + Properties.Resources.str_CreateImage;
				int bw, bh;
				byte[] buf;
				// buf, bw and bh feed only angle detection; page is the buffer that is rotated,
				// trimmed and saved, and the source bitmap is released straight after.
				PixelInfo page = BitmapEx.CreateImageBuffer(sp, out buf, out bw, out bh, task);
				sp.Dispose();
				double deg;
				if (float.IsNaN(cparam.rotate))
				{
					task.message = ofname + Properties.Resources.str_DetectAngle;
					HoughLineTransformation hough = new HoughLineTransformation();
					hough.TaskData = task;
					hough.StepsPerDegree = 4;
					hough.MinLineIntensity = 100;
					hough.CreateHoughLines(buf, bw, bh);
					deg = hough.GetSlope(cparam.limit);
				}
				else
				{
					deg = cparam.rotate;
					// Example: a manual angle of 1.5 becomes -1.5 for index 3 and stays 1.5 for
					// index 2.
					if (cparam.reverse && (index % 2) == 1)
					{
						deg = -deg;
					}
				}
				double angle = deg / 180.0 * Math.PI;
				// Angles smaller than half a degree in size are not applied, so 0.3 leaves the
				// page as it is while -0.5 rotates it.
				if ((deg <= -0.5 || deg >= 0.5) && deg != 0.0)
				{
					task.message = ofname + string.Format(Properties.Resources.str_Rotate, string.Format("{0:f2}", deg));
					BitmapEx.RotateBuffer(page, angle, task);
				}

				if (cparam.trim_type != 0)
				{
					task.message = ofname + Properties.Resources.str_Trim;

					int l, t, r, b;
					if (cparam.trim_type == 1)
					{
						// Margins are how far a corner moves when turned about the center by the
						// angle. For 1000 by 800 and one degree, rh is 640.3, giving t 9 and l 7,
						// so the kept box is 7 to 993 by 9 to 791.
						double ay = page.height / 2.0;
						double ax = page.width / 2.0;
						double r0 = Math.Atan2(ay, ax);
						double r1 = r0 + angle;

						double rh = Math.Sqrt(ay * ay + ax * ax);
						int y0 = (int)(rh * Math.Abs(Math.Sin(r1) - Math.Sin(r0)) + 0.5);
						int x0 = (int)(rh * Math.Abs(Math.Cos(r1) - Math.Cos(r0)) + 0.5);
						l = x0;
						t = y0;
						r = page.width - x0;
						b = page.height - y0;
					}
					else
					{
						// Example: left 10.0 and right 90.0 on a 1000-pixel width keep columns 100
						// up to 900.
						l = (int)(cparam.left * page.width / 100);
						t = (int)(cparam.top * page.height / 100);
						r = (int)(cparam.right * page.width / 100);
						b = (int)(cparam.bottom * page.height / 100);
					}
					PixelInfo ret = new PixelInfo();
					ret.width = r - l;
					ret.height = b - t;
					ret.stride = BitmapEx.GetRowBytes(ret.width, page.palette);
					ret.buf = new byte[ret.height * ret.stride];
					ret.step = page.step;
					ret.offset = 0;
					ret.palette = page.palette;

					// Both buffers store rows bottom-up, so image row y sits at buffer row
					// height-y-1; each pixel's step bytes are copied and progress runs from 0 to
					// 1000.
					for (int y = t; y < b; y++)
					{
						task.UpdateProgress(1000 * (y - t) / ret.height);
						int orow = (page.height - y - 1) * page.stride;
						int nrow = (ret.height - (y - t) - 1) * ret.stride;
						for (int x = l; x < r; x++)
						{
							Array.Copy(page.buf, orow + x * page.step, ret.buf, nrow + (x - l) * ret.step, page.step);
						}
					}
					page = ret;
				}

				task.message = ofname + Properties.Resources.str_Save;
				task.progress = 1000;
				task.target.RefreshLine(task);
				// Types 2 and 3 are JPEG, written by the native library straight from the buffer.
				if (cparam.type >= 2)
				{
					int quality = cparam.type == 2 ? 90 : 80;
					bool saved;
					// fixed pins the managed array so its address stays valid during the native
					// call.
					fixed (byte* bp = page.buf)
					{
						// An eight-byte IntPtr means a 64-bit process, which needs the 64-bit
						// library.
						if (IntPtr.Size == 8)
						{
							saved = SaveAsJpeg64(dest, quality, page.palette == 8, page.stride, page.width, page.height, new IntPtr(bp));
						}
						else
						{
							saved = SaveAsJpeg(dest, quality, page.palette == 8, page.stride, page.width, page.height, new IntPtr(bp));
						}
					}
					// The writer returns false when it could not write the file.
					if (!saved)
					{
						throw new IOException();
					}
				}
				else
				{
					ImageFormat format = ImageFormat.Bmp;
					if (cparam.type == 1)
					{
						format = ImageFormat.Png;
						ext = ".png";
					}
					Bitmap work = new Bitmap(
						page.width, page.height,
						page.palette == 8 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb);
					if (page.palette == 8)
					{
						// The 8-bit buffer holds gray values, so its bitmap gets the gray ramp.
						ColorPalette gray = work.Palette;
						for (int i = 0; i < 256; i++)
						{
							gray.Entries[i] = Color.FromArgb(i, i, i);
						}
						work.Palette = gray;
					}
					// Copies pixel by pixel because the buffer stride and the bitmap stride can
					// differ, flipping bottom-up rows into the bitmap's top-down order.
					BitmapData wdata = work.LockBits(
						new Rectangle(0, 0, page.width, page.height),
						ImageLockMode.WriteOnly,
						work.PixelFormat);
					for (int y = 0; y < page.height; y++)
					{
						int srcrow = page.height - y - 1;
						for (int x = 0; x < page.width; x++)
						{
							Marshal.Copy(
								page.buf, srcrow * page.stride + x * page.step,
								wdata.Scan0 + y * wdata.Stride + x * page.step, page.step);
						}
					}
					work.UnlockBits(wdata);
					work.Save(dest, format);
					work.Dispose();
				}

				task.icon    = Properties.Resources.img_Finish;
				task.message = ofname + Properties.Resources.str_Finished;
			}
			catch (ThreadAbortException)
			{
				this.SetErrorItem(task, ofname, Properties.Resources.str_Canceled);
			}
			catch (OperationCanceledException)
			{
				this.SetErrorItem(task, ofname, Properties.Resources.str_Canceled);
			}
			catch (Exception e)
			{
				this.SetErrorItem(task, ofname, e.Message);
			}
			this.lstTask.Invalidate();
		}

		/// <summary>
		/// task is null when AppendTask itself failed, leaving no row to mark.
		/// </summary>
		private void SetErrorItem(TaskData task, string ofname, string message)
		{
			if (task != null)
			{
				task.icon = Properties.Resources.img_Error;
				task.message = ofname + message;
			}
		}

		/// <summary>
		/// Manual rotation enables the angle and reverse controls; automatic enables only the
		/// limit.
		/// </summary>
		private void OnRotateChecked(object sender, EventArgs e)
		{
			this.numRotate.Enabled = rdoRotateManual.Checked;
			this.numRotateLimit.Enabled = rdoRotateAuto.Checked;
			this.chkReverse.Enabled = rdoRotateManual.Checked;
		}

		private void OnTrimChecked(object sender, EventArgs e)
		{
			this.pnlTrimRect.Enabled = rdoTrimManual.Checked;
		}

		/// <summary>
		/// Keeps left below right and top below bottom by at least 0.1: with right at 50.0, setting
		/// left to 50.0 turns it into 49.9.
		/// </summary>
		private void OnTrimValueChanged(object sender, EventArgs e)
		{
			if (this.trim_lock)
			{
				return;
			}
			this.trim_lock = true;
			if (this.numLeft.Value >= this.numRight.Value)
			{
				this.numLeft.Value = this.numRight.Value - 0.1m;
			}
			if (this.numTop.Value >= this.numBottom.Value)
			{
				this.numTop.Value = this.numBottom.Value - 0.1m;
			}
			this.trim_lock = false;
		}

		/// <summary>
		/// Hands the resource string to the shell, which opens it with its default handler.
		/// </summary>
		private void btnBuy_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(Properties.Resources.str_BuyUrl);
		}

		/// <summary>
		/// Builds the layout. By the decimal constructor's scale bits, the trim boxes range in
		/// tenths with left and top capped at 99.9, right and bottom starting at 100.0, the angle
		/// from -180.0 to 180.0, and the limit from 0.5 to 45.0 with 1.0 as default.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.pnlConfig = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rdoTrimNone = new System.Windows.Forms.RadioButton();
			this.pnlTrimRect = new System.Windows.Forms.Panel();
			this.numBottom = new System.Windows.Forms.NumericUpDown();
			this.lblBottom = new System.Windows.Forms.Label();
			this.numTop = new System.Windows.Forms.NumericUpDown();
			this.lblTop = new System.Windows.Forms.Label();
			this.numRight = new System.Windows.Forms.NumericUpDown();
			this.lblRight = new System.Windows.Forms.Label();
			this.numLeft = new System.Windows.Forms.NumericUpDown();
			this.lblLeft = new System.Windows.Forms.Label();
			this.rdoTrimManual = new System.Windows.Forms.RadioButton();
			this.rdoTrimAuto = new System.Windows.Forms.RadioButton();
			this.pnlRotate = new System.Windows.Forms.Panel();
			this.lblRAngle = new System.Windows.Forms.Label();
			this.lblReverse = new System.Windows.Forms.Label();
			this.chkReverse = new System.Windows.Forms.CheckBox();
			this.lblRLimit = new System.Windows.Forms.Label();
			this.numRotateLimit = new System.Windows.Forms.NumericUpDown();
			this.numRotate = new System.Windows.Forms.NumericUpDown();
			this.rdoRotateManual = new System.Windows.Forms.RadioButton();
			this.rdoRotateAuto = new System.Windows.Forms.RadioButton();
			this.lblRotate = new System.Windows.Forms.Label();
			this.lblTrim = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.lblType = new System.Windows.Forms.Label();
			this.btnDest = new System.Windows.Forms.Button();
			this.btnSrc = new System.Windows.Forms.Button();
			this.txtDest = new System.Windows.Forms.TextBox();
			this.txtSrc = new System.Windows.Forms.TextBox();
			this.lblDest = new System.Windows.Forms.Label();
			this.lblSrc = new System.Windows.Forms.Label();
			this.pgb = new System.Windows.Forms.ProgressBar();
			this.btnRun = new System.Windows.Forms.Button();
			this.pctFanbox = new System.Windows.Forms.PictureBox();
			this.lstTask = new ZisuiC.ListBoxEx();
			this.pnlConfig.SuspendLayout();
			this.panel1.SuspendLayout();
			this.pnlTrimRect.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numLeft)).BeginInit();
			this.pnlRotate.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRotateLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRotate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pctFanbox)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlConfig
			// 
			resources.ApplyResources(this.pnlConfig, "pnlConfig");
			this.pnlConfig.Controls.Add(this.panel1);
			this.pnlConfig.Controls.Add(this.pnlRotate);
			this.pnlConfig.Controls.Add(this.lblRotate);
			this.pnlConfig.Controls.Add(this.lblTrim);
			this.pnlConfig.Controls.Add(this.cmbType);
			this.pnlConfig.Controls.Add(this.lblType);
			this.pnlConfig.Controls.Add(this.btnDest);
			this.pnlConfig.Controls.Add(this.btnSrc);
			this.pnlConfig.Controls.Add(this.txtDest);
			this.pnlConfig.Controls.Add(this.txtSrc);
			this.pnlConfig.Controls.Add(this.lblDest);
			this.pnlConfig.Controls.Add(this.lblSrc);
			this.pnlConfig.Name = "pnlConfig";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.rdoTrimNone);
			this.panel1.Controls.Add(this.pnlTrimRect);
			this.panel1.Controls.Add(this.rdoTrimManual);
			this.panel1.Controls.Add(this.rdoTrimAuto);
			this.panel1.Name = "panel1";
			// 
			// rdoTrimNone
			// 
			this.rdoTrimNone.Checked = true;
			resources.ApplyResources(this.rdoTrimNone, "rdoTrimNone");
			this.rdoTrimNone.Name = "rdoTrimNone";
			this.rdoTrimNone.TabStop = true;
			this.rdoTrimNone.UseVisualStyleBackColor = true;
			this.rdoTrimNone.CheckedChanged += new System.EventHandler(this.OnTrimChecked);
			// 
			// pnlTrimRect
			// 
			this.pnlTrimRect.Controls.Add(this.numBottom);
			this.pnlTrimRect.Controls.Add(this.lblBottom);
			this.pnlTrimRect.Controls.Add(this.numTop);
			this.pnlTrimRect.Controls.Add(this.lblTop);
			this.pnlTrimRect.Controls.Add(this.numRight);
			this.pnlTrimRect.Controls.Add(this.lblRight);
			this.pnlTrimRect.Controls.Add(this.numLeft);
			this.pnlTrimRect.Controls.Add(this.lblLeft);
			resources.ApplyResources(this.pnlTrimRect, "pnlTrimRect");
			this.pnlTrimRect.Name = "pnlTrimRect";
			// 
			// numBottom
			// 
			this.numBottom.DecimalPlaces = 1;
			resources.ApplyResources(this.numBottom, "numBottom");
			this.numBottom.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numBottom.Name = "numBottom";
			this.numBottom.Value = new decimal(new int[] {
            1000,
            0,
            0,
            65536});
			this.numBottom.ValueChanged += new System.EventHandler(this.OnTrimValueChanged);
			// 
			// lblBottom
			// 
			resources.ApplyResources(this.lblBottom, "lblBottom");
			this.lblBottom.Name = "lblBottom";
			// 
			// numTop
			// 
			this.numTop.DecimalPlaces = 1;
			resources.ApplyResources(this.numTop, "numTop");
			this.numTop.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            65536});
			this.numTop.Name = "numTop";
			this.numTop.ValueChanged += new System.EventHandler(this.OnTrimValueChanged);
			// 
			// lblTop
			// 
			resources.ApplyResources(this.lblTop, "lblTop");
			this.lblTop.Name = "lblTop";
			// 
			// numRight
			// 
			this.numRight.DecimalPlaces = 1;
			resources.ApplyResources(this.numRight, "numRight");
			this.numRight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numRight.Name = "numRight";
			this.numRight.Value = new decimal(new int[] {
            1000,
            0,
            0,
            65536});
			this.numRight.ValueChanged += new System.EventHandler(this.OnTrimValueChanged);
			// 
			// lblRight
			// 
			resources.ApplyResources(this.lblRight, "lblRight");
			this.lblRight.Name = "lblRight";
			// 
			// numLeft
			// 
			this.numLeft.DecimalPlaces = 1;
			resources.ApplyResources(this.numLeft, "numLeft");
			this.numLeft.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            65536});
			this.numLeft.Name = "numLeft";
			this.numLeft.ValueChanged += new System.EventHandler(this.OnTrimValueChanged);
			// 
			// lblLeft
			// 
			resources.ApplyResources(this.lblLeft, "lblLeft");
			this.lblLeft.Name = "lblLeft";
			// 
			// rdoTrimManual
			// 
			resources.ApplyResources(this.rdoTrimManual, "rdoTrimManual");
			this.rdoTrimManual.Name = "rdoTrimManual";
			this.rdoTrimManual.UseVisualStyleBackColor = true;
			this.rdoTrimManual.CheckedChanged += new System.EventHandler(this.OnTrimChecked);
			// 
			// rdoTrimAuto
			// 
			resources.ApplyResources(this.rdoTrimAuto, "rdoTrimAuto");
			this.rdoTrimAuto.Name = "rdoTrimAuto";
			this.rdoTrimAuto.UseVisualStyleBackColor = true;
			this.rdoTrimAuto.CheckedChanged += new System.EventHandler(this.OnTrimChecked);
			// 
			// pnlRotate
			// 
			resources.ApplyResources(this.pnlRotate, "pnlRotate");
			this.pnlRotate.Controls.Add(this.lblRAngle);
			this.pnlRotate.Controls.Add(this.lblReverse);
			this.pnlRotate.Controls.Add(this.chkReverse);
			this.pnlRotate.Controls.Add(this.lblRLimit);
			this.pnlRotate.Controls.Add(this.numRotateLimit);
			this.pnlRotate.Controls.Add(this.numRotate);
			this.pnlRotate.Controls.Add(this.rdoRotateManual);
			this.pnlRotate.Controls.Add(this.rdoRotateAuto);
			this.pnlRotate.Name = "pnlRotate";
			// 
			// lblRAngle
			// 
			resources.ApplyResources(this.lblRAngle, "lblRAngle");
			this.lblRAngle.Name = "lblRAngle";
			// 
			// lblReverse
			// 
			resources.ApplyResources(this.lblReverse, "lblReverse");
			this.lblReverse.Name = "lblReverse";
			// 
			// chkReverse
			// 
			resources.ApplyResources(this.chkReverse, "chkReverse");
			this.chkReverse.Name = "chkReverse";
			this.chkReverse.UseVisualStyleBackColor = true;
			// 
			// lblRLimit
			// 
			resources.ApplyResources(this.lblRLimit, "lblRLimit");
			this.lblRLimit.Name = "lblRLimit";
			// 
			// numRotateLimit
			// 
			this.numRotateLimit.DecimalPlaces = 2;
			this.numRotateLimit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.numRotateLimit, "numRotateLimit");
			this.numRotateLimit.Maximum = new decimal(new int[] {
            450,
            0,
            0,
            65536});
			this.numRotateLimit.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this.numRotateLimit.Name = "numRotateLimit";
			this.numRotateLimit.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
			// 
			// numRotate
			// 
			this.numRotate.DecimalPlaces = 2;
			this.numRotate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.numRotate, "numRotate");
			this.numRotate.Maximum = new decimal(new int[] {
            1800,
            0,
            0,
            65536});
			this.numRotate.Minimum = new decimal(new int[] {
            1800,
            0,
            0,
            -2147418112});
			this.numRotate.Name = "numRotate";
			// 
			// rdoRotateManual
			// 
			resources.ApplyResources(this.rdoRotateManual, "rdoRotateManual");
			this.rdoRotateManual.Name = "rdoRotateManual";
			this.rdoRotateManual.UseVisualStyleBackColor = true;
			this.rdoRotateManual.CheckedChanged += new System.EventHandler(this.OnRotateChecked);
			// 
			// rdoRotateAuto
			// 
			this.rdoRotateAuto.Checked = true;
			resources.ApplyResources(this.rdoRotateAuto, "rdoRotateAuto");
			this.rdoRotateAuto.Name = "rdoRotateAuto";
			this.rdoRotateAuto.TabStop = true;
			this.rdoRotateAuto.UseVisualStyleBackColor = true;
			this.rdoRotateAuto.CheckedChanged += new System.EventHandler(this.OnRotateChecked);
			// 
			// lblRotate
			// 
			resources.ApplyResources(this.lblRotate, "lblRotate");
			this.lblRotate.Name = "lblRotate";
			// 
			// lblTrim
			// 
			resources.ApplyResources(this.lblTrim, "lblTrim");
			this.lblTrim.Name = "lblTrim";
			// 
			// cmbType
			// 
			resources.ApplyResources(this.cmbType, "cmbType");
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.FormattingEnabled = true;
			this.cmbType.Items.AddRange(new object[] {
            resources.GetString("cmbType.Items"),
            resources.GetString("cmbType.Items1"),
            resources.GetString("cmbType.Items2"),
            resources.GetString("cmbType.Items3")});
			this.cmbType.Name = "cmbType";
			// 
			// lblType
			// 
			resources.ApplyResources(this.lblType, "lblType");
			this.lblType.Name = "lblType";
			// 
			// btnDest
			// 
			resources.ApplyResources(this.btnDest, "btnDest");
			this.btnDest.Name = "btnDest";
			this.btnDest.UseVisualStyleBackColor = true;
			this.btnDest.Click += new System.EventHandler(this.OnClickFolder);
			// 
			// btnSrc
			// 
			resources.ApplyResources(this.btnSrc, "btnSrc");
			this.btnSrc.Name = "btnSrc";
			this.btnSrc.UseVisualStyleBackColor = true;
			this.btnSrc.Click += new System.EventHandler(this.OnClickFolder);
			// 
			// txtDest
			// 
			this.txtDest.AllowDrop = true;
			resources.ApplyResources(this.txtDest, "txtDest");
			this.txtDest.Name = "txtDest";
			this.txtDest.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDropFolder);
			this.txtDest.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnterFolder);
			// 
			// txtSrc
			// 
			this.txtSrc.AllowDrop = true;
			resources.ApplyResources(this.txtSrc, "txtSrc");
			this.txtSrc.Name = "txtSrc";
			this.txtSrc.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDropFolder);
			this.txtSrc.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnterFolder);
			// 
			// lblDest
			// 
			resources.ApplyResources(this.lblDest, "lblDest");
			this.lblDest.Name = "lblDest";
			// 
			// lblSrc
			// 
			resources.ApplyResources(this.lblSrc, "lblSrc");
			this.lblSrc.Name = "lblSrc";
			// 
			// pgb
			// 
			resources.ApplyResources(this.pgb, "pgb");
			this.pgb.Name = "pgb";
			// 
			// btnRun
			// 
			resources.ApplyResources(this.btnRun, "btnRun");
			this.btnRun.Name = "btnRun";
			this.btnRun.UseVisualStyleBackColor = true;
			this.btnRun.Click += new System.EventHandler(this.OnClickRun);
			// 
			// pctFanbox
			// 
			resources.ApplyResources(this.pctFanbox, "pctFanbox");
			this.pctFanbox.BackgroundImage = global::ZisuiC.Properties.Resources.donate;
			this.pctFanbox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pctFanbox.Name = "pctFanbox";
			this.pctFanbox.TabStop = false;
			this.pctFanbox.Click += new System.EventHandler(this.OnClickFanbox);
			// 
			// lstTask
			// 
			resources.ApplyResources(this.lstTask, "lstTask");
			this.lstTask.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstTask.FormattingEnabled = true;
			this.lstTask.Name = "lstTask";
			this.lstTask.SelectionMode = System.Windows.Forms.SelectionMode.None;
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pctFanbox);
			this.Controls.Add(this.lstTask);
			this.Controls.Add(this.pgb);
			this.Controls.Add(this.btnRun);
			this.Controls.Add(this.pnlConfig);
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.pnlConfig.ResumeLayout(false);
			this.pnlConfig.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.pnlTrimRect.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numLeft)).EndInit();
			this.pnlRotate.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numRotateLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRotate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pctFanbox)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Opens a web page through the shell when the image is clicked.
		/// </summary>
		private void OnClickFanbox(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("https://creator.example/fanbox");
		}

		/// <summary>
		/// Disposes the designer component container before the form's own cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
