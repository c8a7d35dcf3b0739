using System;

namespace ServoGUI
{
    /// <summary>
    /// Discrete Fourier transform of a trace (a power-of-two count of samples, 1024 for a trace).
    /// </summary>
    public class FFT
    {
        /// <summary>
        /// Fills mag and phase (radians) with the magnitude and phase of each frequency bin of the data.
        /// </summary>
        public void PerformFFT(double[] data, double[] mag, double[] phase)
        {
            int n = data.Length;
            double[] re = (double[])data.Clone();
            double[] im = new double[n];
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j |= bit;
                if (i < j)
                {
                    double t = re[i];
                    re[i] = re[j];
                    re[j] = t;
                }
            }
            for (int length = 2; length <= n; length <<= 1)
            {
                double angle = -2 * Math.PI / length;
                for (int start = 0; start < n; start += length)
                {
                    for (int k = 0; k < length / 2; k++)
                    {
                        double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
                        int a = start + k, b = a + length / 2;
                        double br = re[b] * wr - im[b] * wi, bi = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - br;
                        im[b] = im[a] - bi;
                        re[a] += br;
                        im[a] += bi;
                    }
                }
            }
            for (int k = 0; k < n; k++)
            {
                mag[k] = Math.Sqrt(re[k] * re[k] + im[k] * im[k]);
                phase[k] = Math.Atan2(im[k], re[k]);
            }
        }
    }
}
