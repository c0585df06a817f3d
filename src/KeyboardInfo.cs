/*
 * Reads one virtual key's state through the Win32 GetKeyState call and unpacks its 16-bit result
 * into a pressed flag and a toggled flag, returned as an immutable KeyStateInfo value.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MaxTo
{
    internal class KeyboardInfo
    {
        [DllImport("user32.dll")]
        private static extern short GetKeyState(int vKey);

        /// <summary>
        /// The private constructor means the class is only used through its static members.
        /// </summary>
        private KeyboardInfo()
        {
        }

        public static KeyStateInfo GetKeyState(Keys key)
        {
            short keyState = KeyboardInfo.GetKeyState((int) key);
            int low = KeyboardInfo.Low(keyState);
            int high = KeyboardInfo.High(keyState);
            // Low keeps all 16 low bits, of which only the lowest means toggled.
            bool toggled = (low & 1) == 1;
            bool pressed = high == 1;

            return new KeyStateInfo(key, pressed, toggled);
        }

        private static int High(int keyState)
        {
            // The short result is sign-extended to int, so shifting right by 16 leaves -1 when the
            // high bit is set and 0 otherwise; masking the negative case with 1 turns it into 1,
            // e.g. -127 gives 1 (pressed) while 1 gives 0.
            return keyState <= 0 ? keyState >> 16 & 1 : keyState >> 16;
        }
                
        private static int Low(int keyState)
        {
            return keyState & ushort.MaxValue;
        }
    }

    public struct KeyStateInfo
    {
        private Keys _key;
        private bool _isPressed;
        private bool _isToggled;

        public KeyStateInfo(Keys key, bool ispressed, bool istoggled)
        {
            this._key = key;
            this._isPressed = ispressed;
            this._isToggled = istoggled;
        }

        /// <summary>
        /// Stands for no key, with both flags false.
        /// </summary>
        public static KeyStateInfo Default
        {
            get
            {
                return new KeyStateInfo(Keys.None, false, false);
            }
        }

        public Keys Key
        {
            get
            {
                return this._key;
            }
        }

        public bool IsPressed
        {
            get
            {
                return this._isPressed;
            }
        }
        
        public bool IsToggled
        {
            get
            {
                return this._isToggled;
            }
        }
    }

}
