/*
 * Holds shared helpers: a counter that reports the most frequently appended value, a Hough line
 * that converts an angle and a radius into two screen points, and a ListBox with one row per
 * running task. TaskData ties a worker to its row. Its UpdateProgress stores the progress, asks
 * ListBoxEx to repaint that row, and throws OperationCanceledException when the parallel loop
 * state asks to exit, so pstate and target must be set before the first call. ListBoxEx marshals
 * its add, remove and refresh calls onto the UI thread with Invoke, so worker threads can call
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZisuiC {	
	public class Score<T> : IComparer<Score<T>> {
		T data;
		Dictionary<T, int> hash;

		public int Compare(Score<T> x, Score<T> y){
			return Comparer<T>.Default.Compare(x.data, y.data);
		}

		public Score(){
			hash = new Dictionary<T, int>();
		}

		public void Reset(){
			hash.Clear();
		}

		/// <summary>
		/// Counts how many times each distinct value has been appended.
		/// </summary>
		public void Append(T t){
			if(hash.ContainsKey(t)){
				hash[t]++;
			}else{
				hash.Add(t, 1);
			}
		}

		/// <summary>
		/// Because the comparison is strict, the first of several tied values met in dictionary
		/// order wins; an empty counter returns default(T).
		/// </summary>
		public T TopData{
			get{
				T result = default(T);
				int max = 0;
				foreach(KeyValuePair<T, int> kvp in hash){
					if(max < kvp.Value){
						result = kvp.Key;
						max = kvp.Value;
					}
				}
				return result;
			}
		}
	}

	public class HoughLine : IComparable {
		public readonly double Theta;
		public readonly short Radius;
		public readonly short Intensity;
		public readonly double RelativeIntensity;

		public HoughLine(double theta, short radius, short intensity, double relativeIntensity) {
			this.Theta = theta;
			this.Radius = radius;
			this.Intensity = intensity;
			this.RelativeIntensity = relativeIntensity;
		}

		public int CompareTo(Object value) {
			// Negated so that sorting puts the most intense line first.
			return -Intensity.CompareTo(((HoughLine)value).Intensity);
		}

		/// <summary>
		/// theta is in degrees and radius is measured from the image center with y pointing up; a
		/// negative radius is made positive by turning the angle 180 degrees. Example: theta=90,
		/// radius=10 on a 100×100 image gives y=10 at x=±50, so p1=(0,40) and p2=(100,40).
		/// </summary>
		public static void GetLinePoint(HoughLine line, int width, int height, out Point p1, out Point p2){

			int radius = line.Radius;
			double theta = line.Theta;
			if(radius < 0){
				theta += 180;
				radius = -radius;
			}
			theta = theta / 180.0 * Math.PI;

			int halfWidth = width / 2;
			int halfHeight = height / 2;
			double x1 = 0;
			double x2 = 0;
			double y1 = 0;
			double y2 = 0; 
			// Solves x·cosθ + y·sinθ = r at both side edges; theta 0 is handled separately as the
			// vertical line x = radius.
			if(line.Theta != 0){
				x1 = -halfWidth;
				x2 = halfWidth;
				y1 = (-Math.Cos(theta) * x1 + radius) / Math.Sin(theta);
				y2 = (-Math.Cos(theta) * x2 + radius) / Math.Sin(theta);
			}else{
				x1 = line.Radius;
				x2 = line.Radius;
				y1 = halfHeight;
				y2 = -halfHeight;
			}
			p1 = new Point((int)x1 + halfWidth, halfHeight - (int)y1);
			p2 = new Point((int)x2 + halfWidth, halfHeight - (int)y2);
		}

	}

	public class TaskData{
		public System.Drawing.Image icon;
		public string message;
		public int progress;
		public System.Threading.Tasks.ParallelLoopState pstate;
		public ListBoxEx target;

		public void UpdateProgress(int prog){
			// The row is repainted only when the value changes; OnDrawItem turns 0..1000 into an
			// 80-pixel bar, and a negative value hides the bar.
			if(prog != this.progress){
				this.progress = prog;
				this.target.RefreshLine(this);
			}
			// Checked on every call, so a stopped parallel loop ends its worker at the next
			// progress report.
			if(this.pstate.ShouldExitCurrentIteration){
				throw new OperationCanceledException();
			}
		}
	}

	public class ListBoxEx : ListBox {
		//	リストボックスの一部の再描画
		[DllImport("User32.dll")]
		static extern bool InvalidateRect(IntPtr hWnd, ref RECT lpRect, bool bErase);

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		struct RECT {
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		private delegate void RefreshLineHandle(object o);

		/// <summary>
		/// Fixed 16-pixel owner-drawn rows fit the 16×16 icon, and selection is turned off.
		/// </summary>
		public ListBoxEx(){
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.IntegralHeight = false;
			this.ItemHeight = 16;
			this.SelectionMode = SelectionMode.None;
		}

		/// <summary>
		/// Invalidates only the item's rectangle without erasing it, so OnDrawItem repaints that
		/// single row; an object not in the list does nothing.
		/// </summary>
		public void RefreshLine(object o){
			if (InvokeRequired) {
				Invoke(new RefreshLineHandle(RefreshLine), new object[] { o });
				return;
			}

			int idx = this.Items.IndexOf(o);
			if(idx != -1){
				System.Drawing.Rectangle area = this.GetItemRectangle(idx);
				RECT rect;
				rect.left = area.Left;
				rect.top = area.Top;
				rect.right = area.Right;
				rect.bottom = area.Bottom;
				InvalidateRect(this.Handle, ref rect, false);
			}
		}

		private delegate void TaskDataHandler(TaskData data);

		private void AppendTask(TaskData data){
			if (InvokeRequired) {
				try{
					Invoke(new TaskDataHandler(AppendTask), new object[]{data});
				}catch(Exception){
				}
				return;
			}
			this.Items.Add(data);
			// Scrolls so that the newest task is visible.
			this.TopIndex = Items.Count - 1;
		}

		public TaskData AppendTask(System.Drawing.Image icon){
			TaskData data = new TaskData();
			data.icon = icon;
			data.message = string.Empty;
			data.progress = 0;
			data.target = this;
			AppendTask(data);
			return data;
		}

		public void RemoveTask(TaskData data){
			if (InvokeRequired) {
				try{
					Invoke(new TaskDataHandler(RemoveTask), new object[]{data});
				}catch(Exception){
				}
				return;
			}
			Items.Remove(data);
		}


		protected override void OnDrawItem(DrawItemEventArgs e){
			base.OnDrawItem(e);

			if(this.DesignMode){
				return;
			}

			if(e.Index == -1){
				return;
			}
			Graphics g = e.Graphics;
			TaskData data = this.Items[e.Index] as TaskData;
			if(data == null){
				return;
			}

			// Draws into an offscreen bitmap and copies it in one call. The icon sits at x 0-15,
			// the bar frame starts at 17 and is 80 wide, and the text starts at 99; progress 500
			// fills 40 pixels.
			Bitmap bmp = new Bitmap(e.Bounds.Width, e.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			Graphics bg = Graphics.FromImage(bmp);
			bg.Clear(SystemColors.Window);
			int x = 0;
			Rectangle r = new Rectangle(x, (bmp.Height - 16)/2, 16, 16);
			bg.DrawImage(data.icon, r, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
			x += r.Width + 1;
			if(data.progress >= 0){
				int wid = 80 * data.progress / 1000;
				bg.FillRectangle(SystemBrushes.GradientActiveCaption, x, 1, wid, bmp.Height - 2);
				bg.DrawRectangle(SystemPens.WindowText, x, 1, 80, bmp.Height - 2);
				x += 82;
			}
			StringFormat strfmt = StringFormat.GenericDefault;
			strfmt.LineAlignment = StringAlignment.Center;
			strfmt.Alignment = StringAlignment.Near;
			strfmt.FormatFlags |= StringFormatFlags.NoWrap;

			bg.DrawString(data.message, Font, SystemBrushes.WindowText, new Rectangle(x, 0, bmp.Width - x, bmp.Height), strfmt);

			bg.Dispose();
			g.DrawImage(bmp, e.Bounds, new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
			bmp.Dispose();
		}
	}
}
