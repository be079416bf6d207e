/*
 * Holds fixed integer layout sizes for the parameter form, such as bottom button size, side
 * margins and gaps between controls.
 */
namespace CalveTor.ParameterForm
{
    public enum ParameterConstIntEnum
    {
        /// <summary>
        /// Several members share a value, such as the 18s and the two 100s, so they compare equal
        /// and cannot be separate cases in one switch.
        /// </summary>
        ButtomButtonWidth = 79,
        ButtomButtonHeight = 24,
        ButtomButtonSpace = 9,
        LeftSpace = 12,
        RightSpace = 12,
        MidSpace = 12,
        BaseControlHBaseControlSpace = 18,
        BaseControlWBaseControlSpace = 18,
        BaseControlHSpace = 18,
        ControlHBaseControlSpace = 18,
        ControlWBaseControlSpace = 18,
        ControlHControlSpace = 18,
        ControlWControlSpace = 18,
        ControlTitleSpace = 4,
        ControlFormWidth = 100,
        DubbleControlFormWidth = 100,
    }
}
