/*
 * Shared size constants for controls and fonts. The float literals are small whole numbers, so
 * they convert to double exactly. WindowHeight and WindowWidth are the design resolution.
 */
namespace BMS.WPF.Resources
{
    public static class ControlHelper
    {
        public static double TaskBarFontSize14 { get; } = 14.0f;

        public static double FontSize12 { get; } = 12.0f;
        public static double FontSize14 { get; } = 14.0f;
        public static double FontSize16 { get; } = 16.0f;
        public static double FontSize18 { get; } = 18.0f;

        public static double SliderThumbHeight { get; } = 19.0f;

        public static double RadioButtonHeight { get; } = 29.0f;

        public static double CheckBoxHeight { get; } = 35.0f;

        public static double DataGridCellHeight { get; } = 35.0f;

        public static double DataGridColumnHeight { get; } = 50.0f;

        public static double CheckBoxInnerHeight { get; } = 12.0f;

        public static double ControlHeight { get; } = 32.0f;

        public static double TitleHeight { get; } = 40.0f;
        public static double Title2Height { get; } = 47.0f;
        public static double MainMenuButtonHeight { get; } = 62.0f;
        public static double TabMenuButtonHeight { get; } = 48.0f;

        /// <summary>
        /// MainWindow.CalculateScale divides the actual window size by these values. A 1920×1080
        /// window therefore gives scale 1.0, and a 960×540 window gives 0.5.
        /// </summary>
        public static double WindowHeight { get; } = 1080;
        public static double WindowWidth { get; } = 1920;
    }
}
