/*
 * xUnit tests of CamCom_NyAR over the Capture devices: name order, frame size and row order,
 * dropping handlers on stop, and OnBuffer's row flip into a reused buffer; capture tests wait up
 * to five seconds for a frame.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using ARSS.Components;
using Xunit;

public class CamComNyARTests
{
    [Fact]
    public void ListsBothCamerasInOrder()
    {
        Assert.Equal(new[] { "Stand-in camera 0", "Stand-in camera 1" }, new CamCom_NyAR().GetCamNames());
    }

    [Fact]
    public void CapturesFramesTopRowFirst()
    {
        CamCom_NyAR cam = new CamCom_NyAR();
        cam.SetSelectedIndex(1);
        // Camera 1 is 24-bit, so 2 pixels give 6-byte rows and 3 rows give 18 bytes.
        cam.Init(2, 3, 50);
        byte[] frame = null;
        ManualResetEventSlim got = new ManualResetEventSlim();
        // The buffer is cloned because later frames reuse the same array; ??= keeps only the first
        // frame.
        cam.CameraUpdateEvent += b => { frame ??= (byte[])b.Clone(); got.Set(); };
        cam.StartCapture();
        Assert.True(got.Wait(5000));
        cam.StopCapture();
        Assert.Equal(3 * 2 * 3, frame.Length);
        // Image row y of frame n holds n + y, so a top-first buffer ends with the first byte plus
        // 2.
        Assert.Equal(frame[0] + 2, frame[frame.Length - 1]);
    }

    [Fact]
    public void StopDropsSubscribers()
    {
        CamCom_NyAR cam = new CamCom_NyAR();
        cam.SetSelectedIndex(0);
        cam.Init(1, 1, 50);
        int old = 0;
        ManualResetEventSlim got = new ManualResetEventSlim();
        cam.CameraUpdateEvent += b => { old++; got.Set(); };
        cam.StartCapture();
        Assert.True(got.Wait(5000));
        cam.StopCapture();
        int seen = old;
        got.Reset();
        cam.CameraUpdateEvent += b => got.Set();
        cam.StartCapture();
        Assert.True(got.Wait(5000));
        cam.StopCapture();
        // The first handler's count must not grow after restarting, so StopCapture is expected to
        // drop earlier subscribers.
        Assert.Equal(seen, old);
    }

    [Fact]
    public void OnBufferFlipsRowsIntoOneBuffer()
    {
        CamCom_NyAR cam = new CamCom_NyAR();
        cam.SetSelectedIndex(1);
        // Three 3-byte rows match the 9 source bytes; OnBuffer is called directly, without
        // starting capture.
        cam.Init(1, 3, 1);
        byte[] src = { 0, 0, 0, 1, 1, 1, 2, 2, 2 };
        IntPtr p = Marshal.AllocHGlobal(src.Length);
        Marshal.Copy(src, 0, p, src.Length);
        byte[] first = null, last = null;
        ARSS.Coordinator.CameraUpdateHandler h = b => { first ??= b; last = b; };
        cam.CameraUpdateEvent += h;
        cam.OnBuffer(null, 0, p, src.Length);
        Assert.Equal(new byte[] { 2, 2, 2, 1, 1, 1, 0, 0, 0 }, first);
        cam.OnBuffer(null, 0, p, src.Length);
        Assert.Same(first, last);
        cam.CameraUpdateEvent -= h;
        // With no handler left, this call passes as long as it does not throw.
        cam.OnBuffer(null, 0, p, src.Length);
        Marshal.FreeHGlobal(p);
    }
}
