// Stand-in for the XInputDotNetPure pad library: it records each pad's two rumble motors so that
// the host can show them; no pad is driven.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One = 0,
        Two,
        Three,
        Four
    }

    public static class GamePad
    {
        public static readonly float[] leftMotor = new float[4], rightMotor = new float[4];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            GamePad.leftMotor[(int)playerIndex] = leftMotor;
            GamePad.rightMotor[(int)playerIndex] = rightMotor;
        }
    }
}
