/*
 * Wraps a NyARToolkit capture device as a CamCom camera source. It lists device names, binds the
 * chosen device, prepares it at a requested size and rate, and copies each delivered frame into
 * one byte array passed to CameraUpdateEvent subscribers. SetSelectedIndex must come before Init,
 * and Init before StartCapture, because they rely on currentDevice and the buffer sized in Init.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using NyARToolkitCSUtils.Capture;

namespace ARSS.Components
{
    public class CamCom_NyAR:CamCom, CaptureListener
    {
        CaptureDeviceList deviceList;
        CaptureDevice currentDevice;

        /// <summary>
        /// Allocated once in Init and reused for every frame, so subscribers receive the same
        /// array, which the next frame overwrites.
        /// </summary>
        byte[] vidBuffer;

        Coordinator.CameraUpdateHandler CameraUpdateEvent_;

        public CamCom_NyAR()
        {
            deviceList = new CaptureDeviceList();
            selectedIndex = -1;
        }

        public override event Coordinator.CameraUpdateHandler CameraUpdateEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { CameraUpdateEvent_ += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { CameraUpdateEvent_ -= value; }
        }

        public override string[] GetCamNames()
        {
            String[] rv = new String[deviceList.count];
            for (int i = 0; i < deviceList.count; i++)
            {
                rv[i] = deviceList[i].name;
            }
            return rv;
        }

        public override void Init(int screenWidth, int screenHeight, int frameRate)
        {
            currentDevice.SetCaptureListener(this);
            currentDevice.PrepareCapture(screenWidth, screenHeight, frameRate);

            camVideoInfo = new CamVideoInfo();
            camVideoInfo.Bits = currentDevice.video_bit_count;
            camVideoInfo.Width = currentDevice.video_width;
            camVideoInfo.Height = currentDevice.video_height;
            // Rows are taken as unpadded, e.g. 640 pixels at 24 bits gives 1920 bytes.
            camVideoInfo.Stride = camVideoInfo.Width * camVideoInfo.Bits / 8;
            // Any bit count other than 24 is reported as 32bpp.
            camVideoInfo.VideoPixelFormat = camVideoInfo.Bits == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppRgb;

            vidBuffer = new byte[camVideoInfo.Height * camVideoInfo.Stride];
        }

        public override void StartCapture()
        {
            currentDevice.StartCapture();
        }

        public override void StopCapture()
        {
            // Clearing the delegate drops every subscriber, so after a restart handlers must
            // subscribe again.
            CameraUpdateEvent_ = null;
            currentDevice.StopCapture();
        }

        public override void SetSelectedIndex(int selection)
        {
            selectedIndex = selection;
            currentDevice = deviceList[selection];
        }

        public void OnBuffer(CaptureDevice sender, double sampleTime, IntPtr buffer, int bufferLen)
        {
            int videoLineLength = camVideoInfo.Stride;
            // Starts at the last row, e.g. 640x480 at 32 bits gives 2560 * 479 = 1226240.
            int videoOffset = videoLineLength * (camVideoInfo.Height - 1);
            int bufferOffset = 0;

            // Copies rows in reverse order, flipping the frame vertically: the first source row
            // lands in the last buffer row.
            for (int lineIndex = camVideoInfo.Height - 1; lineIndex >= 0; lineIndex--)
            {
                Marshal.Copy(buffer + bufferOffset, vidBuffer, videoOffset, videoLineLength);
                videoOffset -= videoLineLength;
                bufferOffset += videoLineLength;
            }

            CameraUpdateEvent_?.Invoke(vidBuffer);
        }
    }
}
