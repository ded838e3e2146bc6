/*
 * Lists the cameras, opens one chosen by arguments (index, width, height, frame rate) and prints
 * each frame's size and sample bytes for about a second.
 */
using System;
using System.Threading;
using ARSS.Components;

CamCom_NyAR cam = new CamCom_NyAR();
string[] names = cam.GetCamNames();
for (int i = 0; i < names.Length; i++) Console.WriteLine(i + ": " + names[i]);
int height = int.Parse(args[2]);
cam.SetSelectedIndex(int.Parse(args[0]));
cam.Init(int.Parse(args[1]), height, int.Parse(args[3]));
// A row is b.Length / height bytes, so the bottom index is the first byte of the last row: 18
// bytes at height 3 gives index 12.
cam.CameraUpdateEvent += b =>
    Console.WriteLine("frame " + b.Length + " bytes, top " + b[0] + ", bottom " + b[b.Length - b.Length / height]);
cam.StartCapture();
Thread.Sleep(1000);
cam.StopCapture();
