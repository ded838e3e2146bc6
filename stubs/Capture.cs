// Stand-in for the DirectShow capture library: two fake cameras whose timer makes 32- and 24-bit frames,
// stored bottom row first, where every byte of image row y in frame n is (byte)(y + n).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace NyARToolkitCSUtils.Capture
{
    public interface CaptureListener
    {
        void OnBuffer(CaptureDevice sender, double sampleTime, IntPtr buffer, int bufferLen);
    }

    public class CaptureDeviceList
    {
        /// <summary>
        /// This stub always offers the same two cameras, unlike the library, which lists attached
        /// devices.
        /// </summary>
        CaptureDevice[] devices = { new CaptureDevice("Stand-in camera 0", 32), new CaptureDevice("Stand-in camera 1", 24) };

        public int count { get { return devices.Length; } }
        public CaptureDevice this[int index] { get { return devices[index]; } }
    }

    public class CaptureDevice
    {
        public readonly string name;
        public int video_bit_count, video_width, video_height;
        CaptureListener listener;
        Timer timer;
        int frameRate, frame;
        readonly object sync = new object();

        public CaptureDevice(string name, int bits) { this.name = name; video_bit_count = bits; }

        public void SetCaptureListener(CaptureListener listener) { this.listener = listener; }

        public void PrepareCapture(int width, int height, int frameRate)
        {
            video_width = width;
            video_height = height;
            this.frameRate = frameRate;
        }

        public void StartCapture()
        {
            lock (sync) timer = new Timer(OnTimer, null, TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / frameRate));
        }

        public void StopCapture()
        {
            lock (sync) { timer.Dispose(); timer = null; }
        }

        void OnTimer(object state)
        {
            lock (sync)
            {
                if (timer == null) return;
                int row = video_width * video_bit_count / 8, len = row * video_height;
                byte[] line = new byte[row];
                IntPtr buffer = Marshal.AllocHGlobal(len);
                try
                {
                    for (int y = 0; y < video_height; y++)
                    {
                        Array.Fill(line, (byte)(y + frame));
                        Marshal.Copy(line, 0, buffer + (video_height - 1 - y) * row, row);
                    }
                    listener.OnBuffer(this, frame++ / (double)frameRate, buffer, len);
                }
                finally { Marshal.FreeHGlobal(buffer); }
            }
        }
    }
}
