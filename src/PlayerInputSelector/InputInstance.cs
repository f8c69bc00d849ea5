using System;
using TMPro;
using UnityEngine.InputSystem;

namespace PlayerInputSelector
{
    /// <summary>
    /// A device with the control scheme a player chose, shown as a dropdown option. Two instances with the same
    /// device and scheme are equal, so a clash between players can be found.
    /// </summary>
    public class InputInstance : TMP_Dropdown.OptionData
    {
        public InputDevice inputDevice;
        public string inputScheme;

        public override bool Equals(object obj)
        {
            return obj is InputInstance other && other.inputDevice == inputDevice && other.inputScheme == inputScheme;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(inputDevice, inputScheme);
        }

        public static bool operator ==(InputInstance lhs, InputInstance rhs)
        {
            return Equals(lhs, rhs);
        }

        public static bool operator !=(InputInstance lhs, InputInstance rhs)
        {
            return !Equals(lhs, rhs);
        }
    }
}
