/*
 * Copies a GDI+ bitmap into a bottom-up byte buffer plus a downscaled black-and-white mask, writes
 * 8-bit indexed bitmaps, and rotates pixel buffers with bilinear sampling. CreateImageBuffer wraps
 * the bitmap in BitmapEx and locks its bits. It reads every pixel through GetGrayScale or
 * GetColor, unlocks, and returns a PixelInfo describing the copy. RotateBuffer later replaces that
 * PixelInfo's buf. Both long loops report through TaskData.UpdateProgress, which may throw
 * OperationCanceledException partway through.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;


namespace ZisuiC {
	//	ビットマップ情報構造体
	[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Ansi)]
		public struct BITMAPINFOHEADER {
		public uint  biSize;					//	情報ヘッダ サイズ
		public int   biWidth;					//	幅（ピクセル）
		public int   biHeight;					//	高さ（ピクセル）
		public ushort   biPlanes;				//	プレーン数（常に１）
		public ushort   biBitCount;				//	1ピクセルあたりのbit数
		public uint  biCompression;				//	圧縮形式
		public uint  biSizeImage;				//	イメージ サイズ（非圧縮時は０でも可）
		public int   biXPelsPerMeter;			//	水平解像度
		public int   biYPelsPerMeter;			//	垂直解像度
		public uint  biClrUsed;					//	格納パレット数
		public uint  biClrImportant;			//	重要色数

		/// <summary>
		/// With Pack=1 these eleven fields marshal to 40 bytes, the same as BitmapInfoHeaderSize.
		/// </summary>
		public void Init(){
			biSize = (uint)Marshal.SizeOf(this);	//	構造体のサイズ
		}

	};

	public struct BoundsF {
		public float left;
		public float top;
		public float right;
		public float bottom;

		public BoundsF(float l, float t, float r, float b){
			left = l;
			top = t;
			right = r;
			bottom = b;
		}
	}

	/// <summary>
	/// The bitmap's size, format and palette are captured at construction, but bits and row (stride
	/// in bytes) exist only between LockBits and UnlockBits, so every pixel reader must run inside
	/// that window.
	/// </summary>
	public class BitmapEx {
		Bitmap bmp;
		int width, height;
		System.Drawing.Imaging.PixelFormat pf;
		BitmapData bmdata;
		Color[] palette;
		int row;
		unsafe byte* bits;

		public const int BitmapFileHeaderSize = 14;
		public const int BitmapInfoHeaderSize = 40;

		public BitmapEx(Bitmap bmp){
			this.bmp = bmp;
			this.width = bmp.Width;
			this.height = bmp.Height;
			this.pf = bmp.PixelFormat;
			this.palette = bmp.Palette.Entries;
		}

		public unsafe void LockBits(){			
			// Locking in the bitmap's own format means the bytes keep that format's layout, which
			// the readers below decode by hand.
			this.bmdata = this.bmp.LockBits(new Rectangle(0, 0, this.width, this.height), ImageLockMode.ReadOnly, this.bmp.PixelFormat);
			this.bits = (byte*)(void*)this.bmdata.Scan0;
			this.row = this.bmdata.Stride;
		}

		public void UnlockBits(){
			this.bmp.UnlockBits(bmdata);
		}

		private unsafe byte Get1bitPalette(int x, int y){
			// Eight pixels per byte, with the leftmost pixel in the high bit: for x=10 this reads
			// byte 1 and shifts by 7-2=5.
			return (byte) (((this.bits[y * row + (x >> 3)] >> (7 - x % 8)) & 1));
		}

		private unsafe byte Get4bitPalette(int x, int y){
			// Two pixels per byte, with even x in the high nibble: x=4 shifts by 4 and x=5 shifts
			// by 0.
			return (byte) ((this.bits[y * row + (x >> 1)] >> (((x & 1) ^ 1) << 2)) & 15);
		}

		private unsafe byte Get8bitPalette(int x, int y){
			return this.bits[y * row + x];
		}

		/// <summary>
		/// Blends a channel over white as v*a/255 + (255-a): a=0 gives 255, a=255 gives v, and
		/// a=128 with v=0 gives 127.
		/// </summary>
		private byte GetAlphaBlend(int a, int v){
			v = v * a / 0xff + 0xff - a;
			if(v > 0xff){
				v = 0xff;
			} else if(v < 0){
				v = 0;
			}
			return (byte) v;
		}

		/// <summary>
		/// Returns the raw index as the gray value, which is only meaningful for the identity gray
		/// palette that CreateImageBuffer checks for.
		/// </summary>
		public byte GetGrayScale(int x, int y){
			return Get8bitPalette(x, y);
		}

		public unsafe Color GetColor(int x, int y){
			// Coordinates outside the image are clamped to the nearest edge pixel instead of
			// failing.
			if(x < 0){
				x = 0;
			}else if(x >= width){
				x = width - 1;
			}

			if(y < 0){
				y = 0;
			}else if(y >= height){
				y = height - 1;
			}

			Color color;
			switch(this.pf){
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					color = palette[Get1bitPalette(x, y)];
					break;
				case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
					color = palette[Get4bitPalette(x, y)];
					break;
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
					color = palette[Get8bitPalette(x, y)];
					break;
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb555: {
					// The index counts ushorts, so the byte stride is halved; each 5-bit channel
					// is shifted left by 3, so 31 becomes 248.
					uint value = *(((ushort*)this.bits) + (y * row / 2 + x));
					color = Color.FromArgb((byte)(((value >> 10) & 0x1f) << 3),(byte)(((value >> 5) & 0x1f) << 3),(byte)((value & 0x1f) << 3));
					break;
				}
				case System.Drawing.Imaging.PixelFormat.Format24bppRgb:{
						// Pixels are stored as B, G, R in memory, hence the reversed offsets.
						int p = y * row + x * 3;
						color = Color.FromArgb(this.bits[p+2],this.bits[p+1],this.bits[p+0]);
					break;
				}

				case System.Drawing.Imaging.PixelFormat.Format32bppRgb:{
					// row>>2 turns the byte stride into uint units; blue is the low byte and the
					// top byte is ignored.
					uint value = *(((uint*)this.bits) + (y * (row >> 2) + x));
					color = Color.FromArgb((byte)((value >> 16) & 0xff),(byte)((value >> 8) & 0xff),(byte)(value & 0xff));
						break;
					}
				case PixelFormat.Format32bppArgb: {
					// For this format, transparent pixels come out white because each channel is
					// blended through GetAlphaBlend.
					uint value = *(((uint*)this.bits) + (y * (row >> 2) + x));
					uint a = (value >> 24) & 0xff;
					color = Color.FromArgb(this.GetAlphaBlend((int)a,(int)((value >> 16) & 0xff)),this.GetAlphaBlend((int)a,(int)((value >> 8) & 0xff)),this.GetAlphaBlend((int)a,(int)(value & 0xff)));
					break;
				}
				default:
					throw new Exception();
			}
			return color;
		}

		/// <summary>
		/// Returns a full copy of the pixels and outputs binbuf, a bw×bh mask in which 0xff marks
		/// pixels darker than the midpoint threshold.
		/// </summary>
		public static unsafe PixelInfo CreateImageBuffer(Bitmap bmp, out byte[] binbuf, out int bw, out int bh, TaskData task){
			int h = bmp.Height;
			int w = bmp.Width;

			bool isGrayScale = false;
			if(bmp.PixelFormat == PixelFormat.Format8bppIndexed){
				isGrayScale = true;
				// The palette counts as grayscale only when entry k is the gray k, so that the index
				// is the gray value. The check expects 256 palette entries.
				for(int i = 0; i < 256; i++){
					Color c = bmp.Palette.Entries[i];
					if(c.R != i || c.G != i || c.B != i){
						isGrayScale = false;
						break;
					}
				}
			}

			PixelInfo pi = new PixelInfo();

			pi.width= w;
			pi.height = h;
			pi.offset = 0;
			pi.palette = isGrayScale ? 8 : 24;
			pi.step = isGrayScale ? 1 : 3;
			pi.stride = w * pi.step;
			
			// The shorter side is scaled to about 500: with w=2000 and h=1000, scale=2, bw=1000
			// and bh=500. With w=h=250, scale=0.5 and the mask becomes 500×500. scale is 0 only
			// when a side is 0.
			double scale = Math.Min(h / 500.0, w / 500.0);
			if(scale <= 0){
				scale = 1.0;
			}

			bw = (int) Math.Ceiling(w / scale);
			bh = (int) Math.Ceiling(h / scale);

			binbuf = new byte[bh * bw];

			BitmapEx bep = new BitmapEx(bmp);
			byte[] buf = new byte[h * pi.stride];
			pi.buf = buf;

			byte min = 0xff, max = 0x00;

			bep.LockBits();

			// The bitmap is unlocked even when a cancel ends the loop.
			try{
				for(int y = 0; y < h; y++){
					// Rows are stored bottom-up, so buf row 0 holds the image's last row, as in a
					// BMP file.
					int ry = h - y - 1;
					// Progress runs on a 0..1000 scale, and this call is where a cancel surfaces.
					task.UpdateProgress(1000 * y / h);
					for(int x = 0; x < w; x++){
						byte a;
						if(isGrayScale){
							a = bep.GetGrayScale(x, ry);
							buf[y * w + x] = a;
						}else{
							Color c = bep.GetColor(x, ry);
							int index = y * pi.stride + x * pi.step;
							buf[index] = c.B;
							buf[index + 1] = c.G;
							buf[index + 2] = c.R;
							// The darkest channel serves as the pixel's intensity for min/max and
							// for thresholding.
							a = Math.Min(c.R, Math.Min(c.G, c.B));
						}
						min = Math.Min(min, a);
						max = Math.Max(max, a);
					}
				}
			}finally{
				bep.UnlockBits();
			}

			// Midpoint of the intensity range: min 20 and max 220 give 120.
			byte thd = (byte) ((max + min) / 2);

			for(int y = 0; y < h; y++){
				for(int x = 0; x < w; x++){
					byte m = 0xff;
					for(int i = 0; i < (pi.step == 4 ? 3 : pi.step); i++){
						// (h - y - 1) undoes the bottom-up storage so y runs top-down again; m
						// ends as the darkest channel.
						byte a = pi.buf[pi.offset + (h - y - 1) * pi.stride + x * pi.step + i];
						m = Math.Min(m, a);
					}
					// When scale>1 several pixels map to one cell and the last one written decides
					// it; when scale<1 unreached cells keep their initial 0.
					int index = (int)(y / scale) * bw + (int)(x / scale);
					binbuf[index] = m < thd ? (byte)0xff : (byte)0;
				}
			}
			return pi;
		}

		public static int GetRowBytes(int w, int depth){
			// Rounds the bits per row up to a multiple of 32 and returns the byte count: w=10 at
			// depth 8 gives 12.
			return (w * depth + 31) / 32 * 4;
		}

		/// <summary>
		/// buf is read as consecutive w-byte rows, top row first; the palette maps index i to gray
		/// i, except index 1, which is red.
		/// </summary>
		public static unsafe void Output(byte[] buf, int w, int h, string path){
			Bitmap bmp = new Bitmap(w, h, PixelFormat.Format8bppIndexed);
			System.Drawing.Imaging.ColorPalette pal = bmp.Palette;
			for(int i = 0; i < 255; i++){
				pal.Entries[i] = Color.FromArgb(i, i, i);
				if(i == 1){
					pal.Entries[i] = Color.Red;
				}
			}
			bmp.Palette = pal;
			int row = BitmapEx.GetRowBytes(w, 8);
			BitmapData bmdata = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
			byte* p = (byte*)(void*)bmdata.Scan0;

			int k = 0;
			for(int y = 0; y < h; y++){
				// Each row starts row bytes after the previous one; padding bytes past w are left
				// as they are.
				p = (byte*)(void*)bmdata.Scan0 + y * row;
				for(int x = 0; x < w; x++){
					p[x] = buf[k++];
				}
			}
			bmp.UnlockBits(bmdata);
			bmp.Save(path, ImageFormat.Bmp);
			bmp.Dispose();
		}

		/// <summary>
		/// Rotates the buffer by rt radians about its center in 16.16 fixed point. Samples that
		/// fall outside the image count as white (0xff). For rt=0: sx=65536, sy=0, vy=65536 and
		/// dx=dy=0, so each pixel maps to itself with weight f[0]=255.
		/// </summary>
		public static void RotateBuffer(PixelInfo pi, double rt, TaskData task){
			int tx = 0;
			int ty = 0;
			int sx = (int)(Math.Cos(rt) * 0x10000);
			int sy = (int)(Math.Sin(rt) * 0x10000);
			int vx = (int)(Math.Cos(rt + (Math.PI / 2)) * 0x10000);
			int vy = (int)(Math.Sin(rt + (Math.PI / 2)) * 0x10000);
			// dx and dy shift the sampling origin so that the image center maps to itself.
			int dx = (int)((pi.width / 2.0 * (Math.Cos(rt) - 1) - Math.Sin(rt) * (pi.height / 2.0)) * 0x10000);
			int dy = (int)((pi.height / 2.0 * (Math.Cos(rt) - 1) + Math.Sin(rt) * (pi.width / 2.0)) *0x10000);

			int[] a = new int[pi.step];
			byte[] dmybuf = new byte[pi.buf.Length];

			for(int y = 0; y < pi.height; y++){
				task.UpdateProgress(1000 * y / pi.height);
				for(int x = 0; x < pi.width; x++){
					int fxd = tx + x * sx - dx;
					int fyd = ty + x * sy - dy;
					// Bits 8-15 of the fraction give 0..255 weights for the bilinear blend.
					int fx = (fxd >> 8) & 0xff;
					int fy = (fyd >> 8) & 0xff;
					int[] f = new int[]{
						((0xff - fx) * (0xff - fy)) / 0xff,
						(       fx  * (0xff - fy)) / 0xff,
						((0xff - fx) *        fy ) / 0xff,
						(       fx  *        fy)  / 0xff
					};

					int px = fxd >> 16;
					int py = fyd >> 16;
					Array.Clear(a, 0, pi.step);

					for(int j = 0; j < 2; j++){
						for(int i = 0; i < 2; i++){
							int sfx = px + i;
							int sfy = py + j;
					
							if(sfx < 0 || sfx >= pi.width || sfy < 0 || sfy >= pi.height){
								for(int k = 0; k < pi.step; k++){
									a[k] += f[j * 2 + i] * 0xff;
								}
							}else{
								for(int k = 0; k < pi.step; k++){
									a[k] += f[j * 2 + i] * pi.buf[pi.offset + sfy * pi.stride + (sfx * pi.step + k)];
								}
							}
						}
					}

					// The four weights sum to about 255, so dividing by 0xff brings the sum back
					// to a byte value.
					for(int k = 0; k < pi.step; k++){
						byte v = (byte) (a[k] / 0xff);
						int dist = y * pi.stride + (x * pi.step + k);
						dmybuf[dist] = v;
					}
				}
				// Moving down one destination row steps the source point by the rotated y axis.
				tx += vx;
				ty += vy;
			}
			pi.buf = dmybuf;
		}
	}

	/// <summary>
	/// Describes a pixel buffer: a pixel starts at offset + y*stride + x*step, and palette holds
	/// the bits per pixel (8 or 24 as CreateImageBuffer sets it).
	/// </summary>
	public class PixelInfo {
		public byte[] buf;
		public int offset;
		public int palette;
		public int stride;
		public int step;
		public int width;
		public int height;
	}

}
