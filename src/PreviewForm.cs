/*
 * Shows a dropped sample image scaled to fit the window and lets the user drag a rotation handle
 * and an eight-handle trim box over it, kept in step with the main window's numeric controls. Trim
 * edges are held as percentages of the image in pt_trim1 and pt_trim2; OnSizeChanged fits the
 * image into drc and UpdateTrimPoints turns the percentages into pixel handles, which OnPaint
 * draws. A drag starts in OnMouseDown, which records the grabbed handle in pmode and captures the
 * mouse. OnMouseMove updates the angle or the trim percentages, and OnMouseUp writes the result
 * back to the main window's controls. Edits typed into those controls flow back in through the
 * handlers subscribed in the constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace ZisuiC {
	/// <summary>
	/// サンプル表示ウインドウ
	/// </summary>
	public class PreviewForm : Form {
		/// <summary>選択位置の種類</summary>
		[Flags]
		enum PointMode {
			None = 0,
			Rotate = 1,
			Move = 2,
			/// <summary>
			/// Rotate and Move are whole-drag modes, while the edge bits from Left upward combine
			/// into corners, so MoveTrimPoint can test and swap the horizontal and vertical edge of
			/// a grabbed handle separately.
			/// </summary>
			Left = 0x0100,
			Top = 0x0200,
			Right = 0x0400,
			Bottom = 0x0800,
			TopLeft = Top | Left,
			TopRight = Top | Right,
			BottomLeft = Bottom | Left,
			BottomRight = Bottom | Right,
		}

		/// <summary>MainForm</summary>
		MainForm mform;
		/// <summary>サンプル画像</summary>
		Bitmap bmp;

		/// <summary>トリミング位置(ユーザー座標)</summary>
		Point[] pts_trim;
		/// <summary>画像幅(ドット)</summary>
		int bw;
		/// <summary>画像高さ</summary>
		int bh;
		/// <summary>ウインドウ幅</summary>
		int cw;
		/// <summary>ウインドウ高さ</summary>
		int        ch;
		/// <summary>表示画像幅(ドット)</summary>
		int        dw;
		/// <summary>表示画像高さ</summary>
		int        dh;
		/// <summary>描画枠</summary>
		Rectangle drc;
		/// <summary>ポインタ半径</summary>
		const float circle = 7.0f;
		/// <summary>回転位置</summary>
		float pos_rotate;
		/// <summary>トリミング位置1</summary>
		PointF pt_trim1;
		/// <summary>トリミング位置2</summary>
		PointF pt_trim2;
		/// <summary>捕捉したポインタ</summary>
		PointMode pmode;
		/// <summary>捕捉開始位置</summary>
		Point spos;
		/// <summary>捕捉時の前回位置</summary>
		Point mpos;
		/// <summary>マニュアル操作値変更無視フラグ</summary>
		bool ignore_change;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="mainform">MainForm</param>
		public PreviewForm(MainForm mainform) {
			InitializeComponent();

			// 設定
			this.mform = mainform;
			// Both radio buttons and every numeric box feed the same two handlers, so switching to
			// manual mode or typing a value updates the preview.
			mform.rdoRotateManual.CheckedChanged += OnRotateManualChanged;
			mform.numRotate.ValueChanged         += OnRotateManualChanged;
			mform.rdoTrimManual.CheckedChanged   += OnTrimManualChanged;
			mform.numLeft.ValueChanged           += OnTrimManualChanged;
			mform.numTop.ValueChanged            += OnTrimManualChanged;
			mform.numRight.ValueChanged          += OnTrimManualChanged;
			mform.numBottom.ValueChanged         += OnTrimManualChanged;

			// The default trim covers the whole image, 0 to 100 percent on both axes, in the
			// percentage units UpdateTrimPoints expects.
			this.pos_rotate = 0.0f;
			this.pt_trim1 = new PointF( 0.0f,   0.0f);
			this.pt_trim2 = new PointF(100.0f, 100.0f);
		}
		/// <summary>
		/// トリミング位置数値変更操作の処理
		/// </summary>
		/// <param name="sender">送信者情報</param>
		/// <param name="e">イベントデータ</param>
		void OnTrimManualChanged(object sender, EventArgs e) {
			// Skipped while OnMouseUp writes the four boxes one by one; otherwise the first write
			// would reload all four edges from the boxes, replacing the dragged edges that have
			// not been written yet with their old values.
			if (!this.ignore_change) {
				this.pt_trim1 = new PointF((float)mform.numLeft.Value, (float)mform.numTop.Value);
				this.pt_trim2 = new PointF((float)mform.numRight.Value, (float)mform.numBottom.Value);
				// Recomputes the handle pixels from the new percentages and repaints.
				OnSizeChanged(e);
			}
		}
		/// <summary>
		/// 回転角数値変更操作の処理
		/// </summary>
		/// <param name="sender">送信者情報</param>
		/// <param name="e">イベントデータ</param>
		void OnRotateManualChanged(object sender, EventArgs e) {
			// Also runs when OnMouseUp stores a dragged angle, in which case it reads back the
			// value just set.
			this.pos_rotate = (float)mform.numRotate.Value;
			Invalidate();
		}

		/// <summary>
		/// 画像を読み込む
		/// </summary>
		/// <param name="path">画像パス</param>
		void LoadSampleImage(String path) {
			// The previous image is released before loading; any failure, including an image that
			// is not a Bitmap and fails the cast, leaves bmp null so the drop prompt is shown
			// again.
			if (bmp != null) bmp.Dispose();
			try {
				bmp = (Bitmap)Image.FromFile(path);
			} catch (Exception) {
				bmp = null;
			}
			// Recomputes the fit rectangle and handles for the new image size.
			OnSizeChanged(new EventArgs());
		}

		/// <summary>
		/// ウィンドウズ作成時の付加情報
		/// </summary>
		protected override CreateParams CreateParams {
			[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
			get {
				CreateParams cp = base.CreateParams;
				// With this class style a change of width repaints the whole client area rather
				// than only the uncovered part, which the centred image needs.
				cp.ClassStyle |= 0x0002; // CS_HREDRAW
				return cp;
			}
		}

		/// <summary>
		/// ウィンドウ読み込み時の処理
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			// Lays out for the initial client size; with no image yet this only repaints.
			OnSizeChanged(e);
		}

		/// <summary>
		/// ウィンドウのサイズ変更時の処理
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);

			// サンプル画像表示領域を計算
			if (bmp != null) {
				bw = bmp.Width;
				bh = bmp.Height;
				cw = ClientSize.Width;
				ch = ClientSize.Height;

				dw = bw;
				dh = bh;
				// Shrinks the image to fit while keeping its aspect ratio and never enlarges it,
				// repeating until both sides fit. Example: 800x600 in a 400x400 client gives dw
				// 400 and dh 600*400/800 = 300, which fits, so the loop ends.
				do {
					if (dw > cw) {
						dw = cw;
						dh = bh * dw / bw;
					}
					if (dh > ch) {
						dh = ch;
						dw = bw * dh / bh;
					}
				} while ((dw > cw) || (dh > ch));

				// Centres the fit rectangle; the example above gives (0, 50, 400, 300).
				drc = new Rectangle((cw - dw) / 2, (ch - dh) / 2, dw, dh);

				UpdateTrimPoints();
			}

			// Repaints even with no image, so the drop prompt follows the window size.
			Invalidate();
		}

		/// <summary>
		/// Converts the percentage trim edges into eight handle pixels on drc, ordered top row,
		/// middle row, bottom row, the order OnMouseDown maps to edges. The far edge is pulled in
		/// one pixel so 100 percent lands on the last pixel: drc (0, 50, 400, 300) with the full
		/// trim gives corners (0, 50) and (399, 349).
		/// </summary>
		void UpdateTrimPoints() {
			Point p0 = new Point((int)(drc.Left + drc.Width * pt_trim1.X / 100), (int)(drc.Top + drc.Height * pt_trim1.Y / 100));
			Point p2 = new Point((int)(drc.Left + drc.Width * pt_trim2.X / 100) - 1, (int)(drc.Top + drc.Height * pt_trim2.Y / 100) - 1);

			// ポインタ8個
			pts_trim = new Point[] {				
				new Point(p0.X        , p0.Y        ),
				new Point((p2.X + p0.X)/2, p0.Y        ),
				new Point(p2.X        , p0.Y        ),
				new Point(p0.X        , (p2.Y + p0.Y)/2),
				new Point(p2.X        , (p2.Y + p0.Y)/2),
				new Point(p0.X        , p2.Y        ),
				new Point((p2.X + p0.X)/2, p2.Y        ),
				new Point(p2.X        , p2.Y        ),
			};
		}

		/// <summary>
		/// 描画時の処理
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			// pts_trim exists only once an image has been laid out, so until then nothing is
			// drawn.
			if ((bmp != null) && (pts_trim != null)) {
				Graphics g = e.Graphics;

				// 外側を塗る
				g.FillRectangle(Brushes.White, drc);

				// サンプル画像描画
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
				// Image pixels outside drc are clipped, so rotated corners never spill past the
				// fit rectangle.
				g.SetClip(drc);
				Matrix mat = new Matrix();
				// Applied in order: scale the image to dw by dh, move its centre to the origin,
				// rotate about that centre by pos_rotate degrees, then place the centre at the
				// client centre.
				mat.Scale((float)dw / bw, (float)dh / bh, MatrixOrder.Append);
				mat.Translate(-(float)dw / 2, -(float)dh / 2, MatrixOrder.Append);
				mat.Rotate(pos_rotate, MatrixOrder.Append);
				// The client centre is also the rotation handle's pivot.
				mat.Translate(cw / 2, ch / 2, MatrixOrder.Append);
				g.Transform = mat;
				// The source size is drawn unscaled so the matrix does all the scaling.
				g.DrawImage(bmp, new Rectangle(0, 0, bw, bh), new Rectangle(0, 0, bw, bh), GraphicsUnit.Pixel);
				g.ResetTransform();
				mat.Dispose();
				g.ResetClip();

				// グリッド
				Pen grid = new Pen(Color.FromArgb(64, Color.Gray));
				// Semi-transparent grid lines every 10 pixels across drc.
				for (int y = drc.Top; y <= drc.Bottom; y += 10) {
					g.DrawLine(grid, drc.Left, y, drc.Right, y);
				}
				for (int x = drc.Left; x <= drc.Right; x += 10) {
					g.DrawLine(grid, x, drc.Top, x, drc.Bottom);
				}
				grid.Dispose();

				// Handles are shown only in manual trim mode, the only mode in which OnMouseDown
				// hit-tests them.
				if (mform.rdoTrimManual.Checked) {
					// トリミング枠
					g.DrawRectangle(Pens.Black, pts_trim[0].X, pts_trim[0].Y,
						pts_trim[7].X - pts_trim[0].X, pts_trim[7].Y - pts_trim[0].Y);

					// 調整点
					foreach (Point pt in pts_trim) {
						DrawPointCircle(g, pt.X, pt.Y);
					}
				}

				if (mform.rdoRotateManual.Checked) {
					// 回転点
					Point pt = GetRotatePoint();
					// The line starts at the client centre, the same pivot the image transform
					// rotates about.
					int cx = cw / 2;
					int cy = ch / 2;
					g.DrawLine(Pens.Black, cx, cy, pt.X, pt.Y);
					g.FillEllipse(Brushes.Black, cx - circle/2, cy - circle/2, circle, circle);
					DrawPointCircle(g, pt.X, pt.Y);
				}

			} else if (bmp == null) {
				// サンプル画像表示領域をドロップ促進表示
				StringFormat sf = StringFormat.GenericDefault;
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				e.Graphics.DrawString(ZisuiC.Properties.Resources.str_DropPreview, this.Font, SystemBrushes.ControlText, this.ClientRectangle, sf);
			}
		}

		/// <summary>
		/// 回転点の位置を取得
		/// </summary>
		/// <returns>回転点位置</returns>
		Point GetRotatePoint() {
			int cx = cw / 2;
			int cy = ch / 2;
			// Places the handle 50 pixels from the client centre: at 0 degrees sin is 0 and cos is
			// -1, so it sits straight above; at 90 it sits to the right, turning clockwise with
			// the image.
			double e = (-pos_rotate + 180.0) * Math.PI / 180.0;
			return new Point(cx + (int)(50.0f * (float)Math.Sin(e)), cy + (int)(50.0f * (float)Math.Cos(e)));
		}

		/// <summary>
		/// ポインタを表示
		/// </summary>
		/// <param name="g">表示先グラフィックス</param>
		/// <param name="px">表示位置X座標</param>
		/// <param name="py">表示位置Y座標</param>
		void DrawPointCircle(Graphics g, int px, int py) {
			// A white fill under a black outline keeps the handle visible over any image.
			g.FillEllipse(Brushes.White, px - circle / 2, py - circle / 2, circle, circle);
			g.DrawEllipse(Pens.Black, px - circle / 2, py - circle / 2, circle, circle);
		}

		/// <summary>
		/// 点が指定点に含まれるかどうか
		/// </summary>
		/// <param name="cpt">中心座標</param>
		/// <param name="tpt">調査点座標</param>
		/// <returns>含まれるならば真</returns>
		bool IsInCircle(Point cpt, Point tpt) {
			// Squared distance is compared with circle squared, so a hit counts within 7 pixels,
			// twice the drawn radius of 3.5.
			return (((cpt.X - tpt.X) * (cpt.X - tpt.X)) + ((cpt.Y - tpt.Y) * (cpt.Y - tpt.Y)) <= circle * circle);
		}

		/// <summary>
		/// マウスボタンを押した時の処理
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);

			// mpos then tracks the last position so each move is applied as a delta.
			spos = mpos = e.Location;
			pmode = PointMode.None;
			// The rotation handle takes priority; among trim handles the first hit in array order
			// wins, and a press inside drc on no handle moves the whole box.
			if (mform.rdoRotateManual.Checked && IsInCircle(GetRotatePoint(), e.Location)) {
				pmode = PointMode.Rotate;
			} else if (mform.rdoTrimManual.Checked && (pts_trim != null)) {
				for (int i = 0; i < pts_trim.Length; i++) {
					if (IsInCircle(pts_trim[i], e.Location)) {
						switch (i) {
						case 0: pmode = PointMode.TopLeft;     break;
						case 1: pmode = PointMode.Top;         break;
						case 2: pmode = PointMode.TopRight;    break;
						case 3: pmode = PointMode.Left;        break;
						case 4: pmode = PointMode.Right;       break;
						case 5: pmode = PointMode.BottomLeft;  break;
						case 6: pmode = PointMode.Bottom;      break;
						case 7: pmode = PointMode.BottomRight; break;
						}
						break;
					}
				}
				// 枠内を捕捉?
				if ((pmode == PointMode.None) && (this.drc.Contains(e.Location))) {
					pmode = PointMode.Move;
				}
			}
			// This gates dragging, since OnMouseMove and OnMouseUp act only while Capture is set.
			Capture = (pmode != PointMode.None);
		}

		/// <summary>
		/// トリミング位置の移動処理
		/// </summary>
		/// <param name="left">左辺移動量</param>
		/// <param name="top">上辺移動量</param>
		/// <param name="right">右辺移動量</param>
		/// <param name="bottom">下辺移動量</param>
		void MoveTrimPoint(float left, float top, float right, float bottom) {
			pt_trim1.X += left;
			pt_trim1.Y += top;
			pt_trim2.X += right;
			pt_trim2.Y += bottom;

			bool changH = false, changV = false;

			// If an edge was dragged past its opposite, the pair is swapped and pmode is flipped
			// so the drag continues as the other edge; an axis that did not cross keeps its bits.
			// Example: the Left handle pulled from 40 to 60 with the right edge at 50 gives edges
			// 50 and 60 and pmode Right.
			if (pt_trim1.Y > pt_trim2.Y) {
				float t = pt_trim1.Y;
				pt_trim1.Y = pt_trim2.Y;
				pt_trim2.Y = t;
				changV = true;
			}
			if (pt_trim1.X > pt_trim2.X) {
				float t = pt_trim1.X;
				pt_trim1.X = pt_trim2.X;
				pt_trim2.X = t;
				changH = true;
			}

			if (changH || changV) {
				PointMode p = PointMode.None;
				if (changH) {
					if ((this.pmode & PointMode.Left) != 0) {
						p |= PointMode.Right;
					} else if ((this.pmode & PointMode.Right) != 0) {
						p |= PointMode.Left;
					}
				} else {
					p |= ((this.pmode & PointMode.Left) | (this.pmode & PointMode.Right));
				}
				if (changV) {
					if ((this.pmode & PointMode.Top) != 0) {
						p |= PointMode.Bottom;
					} else if ((this.pmode & PointMode.Bottom) != 0) {
						p |= PointMode.Top;
					}
				} else {
					p |= ((this.pmode & PointMode.Top) | (this.pmode & PointMode.Bottom));
				}
				this.pmode = p;
			}
			// Equal edges are split by 0.1 so the box never has zero width or height.
			if (pt_trim1.X == pt_trim2.X) pt_trim1.X = pt_trim2.X - 0.1f;
			if (pt_trim1.Y == pt_trim2.Y) pt_trim1.Y = pt_trim2.Y - 0.1f;
			// The clamps keep pt_trim1 within 0 to 99.9 and pt_trim2 within 0.1 to 100.
			if (pt_trim1.X < 0.0f) {
				// Each edge is clamped on its own, so a Move pushed past a border shrinks the box:
				// left 10 and right 50 moved by -20 become 0 and 30.
				pt_trim1.X = 0.0f;
			} else if (pt_trim1.X > 99.9f) {
				pt_trim1.X = 99.9f;
			}
			if (pt_trim1.Y < 0.0f) {
				pt_trim1.Y = 0.0f;
			} else if (pt_trim1.Y > 99.9f) {
				pt_trim1.Y = 99.9f;
			}
			if (pt_trim2.X < 0.1f) {
				pt_trim2.X = 0.1f;
			} else if (pt_trim2.X > 100.0f) {
				pt_trim2.X = 100.0f;
			}
			if (pt_trim2.Y < 0.1f) {
				pt_trim2.Y = 0.1f;
			} else if (pt_trim2.Y > 100.0f) {
				pt_trim2.Y = 100.0f;
			}
			// Refreshes the handle pixels; the caller repaints.
			UpdateTrimPoints();
		}

		/// <summary>
		/// マウスカーソルが移動した時の処理
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			if (Capture) {
				if (this.pmode == PointMode.Rotate) {
					// Angle of the cursor around the client centre with y pointing up, less 90 so
					// straight up is 0; the wrap brings Atan2's result, which can reach -270 after
					// the shift, into -180 to 180.
					double angle = Math.Atan2(ClientSize.Height / 2 - e.Location.Y, e.Location.X - ClientSize.Width / 2) * 180.0 / Math.PI - 90.0;
					if (angle > 180.0) {
						angle -= 360.0;
					} else if (angle < -180.0) {
						angle += 360.0;
					}
					// Negated to match the clockwise image rotation and floored to two decimals: a
					// cursor straight right of centre gives -90, stored as 90.
					this.pos_rotate = (float)((Math.Floor(-angle * 100.0)) / 100);
				} else {
					// 前回位置からの比率移動量を取得
					Point p = e.Location;
					// Mouse travel as a percent of drc, e.g. 8 pixels across a 400-pixel-wide drc
					// gives 2.0.
					float dx = (100.0f * (p.X - mpos.X) / drc.Width);
					float dy = (100.0f * (p.Y - mpos.Y) / drc.Height);
					Console.WriteLine("{0}, {1}", dx, dy);
					switch (this.pmode) {
						// Move shifts both edge pairs equally; each handle passes only the deltas
						// of its own edges.
						case PointMode.Move:        this.MoveTrimPoint(dx,   dy,  dx,  dy); break;
						case PointMode.Bottom:      this.MoveTrimPoint(0.0f, 0.0f, 0.0f, dy); break;
						case PointMode.Left:        this.MoveTrimPoint(dx, 0.0f, 0.0f, 0.0f); break;
						case PointMode.BottomLeft:  this.MoveTrimPoint(dx, 0.0f, 0.0f, dy); break;
						case PointMode.TopLeft:     this.MoveTrimPoint(dx, dy, 0.0f, 0.0f); break;
						case PointMode.Right:       this.MoveTrimPoint(0.0f, 0.0f, dx, 0.0f); break;
						case PointMode.BottomRight: this.MoveTrimPoint(0.0f, 0.0f, dx, dy); break;
						case PointMode.TopRight:    this.MoveTrimPoint(0.0f, dy, dx, 0.0f); break;
						case PointMode.Top:         this.MoveTrimPoint(0.0f, dy, 0.0f, 0.0f); break;
					}
					// 前回位置変更
					mpos = p;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// マウスボタンが離された時の処理
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);

			if (Capture) {
				if (this.pmode == PointMode.Rotate) {
					// Storing into numRotate raises OnRotateManualChanged, which reads the same
					// angle back.
					mform.numRotate.Value = (decimal)this.pos_rotate;
				} else {
					// Held true across all four writes so the trim handler does not reload the
					// edges midway.
					ignore_change = true;
					mform.numLeft.Value   = (decimal)this.pt_trim1.X;
					mform.numTop.Value    = (decimal)this.pt_trim1.Y;
					mform.numRight.Value  = (decimal)this.pt_trim2.X;
					mform.numBottom.Value = (decimal)this.pt_trim2.Y;
					ignore_change = false;
				}
				this.pmode = PointMode.None;
				this.Capture = false;
			}
		}

		/// <summary>
		/// ドラッグ開始イベント
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnDragEnter(DragEventArgs e) {
			base.OnDragEnter(e);
			// Effect stays at none unless the first dropped path is an existing file, so other
			// drops are refused; only that first file is used.
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
				string[] names = e.Data.GetData(DataFormats.FileDrop) as string[];
				if ((names.Length > 0) && System.IO.File.Exists(names[0])) {
					e.Effect = DragDropEffects.Copy;
				}
			}
		}

		/// <summary>
		/// ドロップ開始イベント
		/// </summary>
		/// <param name="e">イベント情報</param>
		protected override void OnDragDrop(DragEventArgs e) {
			base.OnDragDrop(e);
			string[] names = e.Data.GetData(DataFormats.FileDrop) as string[];
			if ((names.Length > 0) && System.IO.File.Exists(names[0])) {
				LoadSampleImage(names[0]);
			}
		}

		/// <summary>
		/// ダブルクリックでサンプル画像を取り除く
		/// </summary>
		/// <param name="sender">送信者情報</param>
		/// <param name="e">イベント情報</param>
		void OnDoubleClick(object sender, EventArgs e) {
			// pts_trim is left as it is, but OnPaint checks bmp first, so the drop prompt returns.
			if (bmp != null) {
				bmp.Dispose();
				bmp = null;
			}
			Invalidate();
		}

		#region Form 定型コード

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				// bmp is cleared as a double-click clears it, since the main window's fields still
				// raise this form's handlers once it is closed.
				if(bmp != null)
				{
					bmp.Dispose();
					bmp = null;
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewForm));
			this.SuspendLayout();
			
			resources.ApplyResources(this, "$this");
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.DoubleBuffered = true;
			this.Name = "PreviewForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.DoubleClick += OnDoubleClick;
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
