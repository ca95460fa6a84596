namespace cakeslice
{
    /// <summary>
    /// The game's outline colours: indices into the outline effect's three line colours. OFF is
    /// outside them, so an enabled outline set to OFF shows nothing.
    /// </summary>
    public class CustomOutline : Outline
    {
        public const int REMOVABLE = 0;
        public const int NOT_REMOVABLE = 1;
        public const int MASK = 2;

        public static int OFF { get { return -1; } }
    }
}
