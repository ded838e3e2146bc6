/*
 * Abstract camera source that lists device names, selects one by index, is sized by Init and
 * delivers frames as byte arrays through CameraUpdateEvent between StartCapture and StopCapture;
 * the example and tests select and Init before starting.
 */
namespace ARSS.Components
{
    public abstract class CamCom
    {
        protected int selectedIndex;
        protected CamVideoInfo camVideoInfo;

        public abstract event Coordinator.CameraUpdateHandler CameraUpdateEvent;
        public abstract string[] GetCamNames();
        public abstract void SetSelectedIndex(int selection);
        public abstract void Init(int screenWidth, int screenHeight, int frameRate);
        public abstract void StartCapture();
        public abstract void StopCapture();
    }
}
