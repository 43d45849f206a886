using System;
using System.Collections.Generic;

namespace ZisuiC {
	/// <summary>
	/// Finds straight lines in a reduced image by Hough voting. Theta runs in degrees from 0 up to
	/// 180 and the radius is measured from the image centre with y pointing up, as
	/// HoughLine.GetLinePoint reads them.
	/// </summary>
	public class HoughLineTransformation {
		HoughLine[] lines = new HoughLine[0];

		public TaskData TaskData { get; set; }
		public int StepsPerDegree { get; set; }
		public short MinLineIntensity { get; set; }

		/// <summary>
		/// buf holds width * height bytes, rows top-down, where 0xff marks a dark pixel. Every dark
		/// pixel votes for the lines through it; the peaks at or over MinLineIntensity become
		/// lines, strongest first.
		/// </summary>
		public void CreateHoughLines(byte[] buf, int width, int height){
			int thetas = 180 * StepsPerDegree;
			int maxRadius = (int)Math.Ceiling(Math.Sqrt(width * width + height * height) / 2);
			int radii = maxRadius * 2 + 1;
			double[] sin = new double[thetas];
			double[] cos = new double[thetas];
			for(int t = 0; t < thetas; t++){
				double rt = t * Math.PI / thetas;
				sin[t] = Math.Sin(rt);
				cos[t] = Math.Cos(rt);
			}

			int[,] votes = new int[thetas, radii];
			int halfWidth = width / 2;
			int halfHeight = height / 2;
			for(int y = 0; y < height; y++){
				TaskData.UpdateProgress(1000 * y / height);
				int cy = halfHeight - y;
				for(int x = 0; x < width; x++){
					if(buf[y * width + x] != 0xff){
						continue;
					}
					int cx = x - halfWidth;
					for(int t = 0; t < thetas; t++){
						votes[t, (int)Math.Round(cx * cos[t] + cy * sin[t]) + maxRadius]++;
					}
				}
			}

			// The strongest cell is always a peak, so relative intensities are taken against it.
			int max = 0;
			foreach(int v in votes){
				max = Math.Max(max, v);
			}
			List<HoughLine> found = new List<HoughLine>();
			for(int t = 0; t < thetas; t++){
				for(int r = 0; r < radii; r++){
					int v = votes[t, r];
					if(v >= MinLineIntensity && IsPeak(votes, t, r)){
						found.Add(new HoughLine((double)t / StepsPerDegree, (short)(r - maxRadius), (short)v, (double)v / max));
					}
				}
			}
			lines = found.ToArray();
			Array.Sort(lines);
		}

		/// <summary>
		/// A peak is a cell that no neighbour within two steps of angle or radius outvotes.
		/// </summary>
		static bool IsPeak(int[,] votes, int t, int r){
			for(int i = Math.Max(t - 2, 0); i <= Math.Min(t + 2, votes.GetLength(0) - 1); i++){
				for(int j = Math.Max(r - 2, 0); j <= Math.Min(r + 2, votes.GetLength(1) - 1); j++){
					if(votes[i, j] > votes[t, r]){
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The page's skew in degrees, positive when the page must turn clockwise on screen: the
		/// most frequent deviation of the lines from horizontal (theta 90) or from vertical (theta
		/// 0 or 180) among those within limit degrees, or 0 when none is. Lines under half the
		/// strongest one's votes are left out: rows of parallel lines also raise weaker peaks a few
		/// degrees off their own angle.
		/// </summary>
		public double GetSlope(double limit){
			Score<double> score = new Score<double>();
			foreach(HoughLine line in lines){
				if(line.RelativeIntensity < 0.5){
					continue;
				}
				if(Math.Abs(line.Theta - 90) <= limit){
					score.Append(line.Theta - 90);
				}else if(line.Theta <= limit){
					score.Append(line.Theta);
				}else if(line.Theta >= 180 - limit){
					score.Append(line.Theta - 180);
				}
			}
			return score.TopData;
		}
	}
}
