/*
 * Declares the delegate type used to hand out camera frames.
 */
namespace ARSS
{
    public class Coordinator
    {
        public delegate void CameraUpdateHandler(byte[] buffer);
    }
}
