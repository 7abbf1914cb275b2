/*
 * Names the eight indexes, 0 through 7, at which BaseObject.AutomationControlNames holds the
 * automation controls' names.
 */
namespace Galritra.Objects
{
    /// <summary>
    /// The automation controls' indexes into BaseObject.AutomationControlNames.
    /// </summary>
    public static class SurfaceIds
    {
        /// <summary>
        /// The values run from 0 without gaps, so the highest index in use is 7.
        /// </summary>
        public const int AutomationControlActiveCueString = 0;
        public const int AutomationControlCueListString = 1;
        public const int AutomationControlStoreString = 2;
        public const int AutomationControlTouchScreenString = 3;
        public const int AutomationControlLastCueString = 4;
        public const int AutomationControlNextCueString = 5;
        public const int AutomationControlUpString = 6;
        public const int AutomationControlDownString = 7;
    }
}
