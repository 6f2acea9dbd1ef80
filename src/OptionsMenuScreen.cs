namespace OctogenarianVIP
{
    /// <summary>
    /// The options menu, which holds only an entry back to the screen under it.
    /// </summary>
    internal class OptionsMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen() : base("Options")
        {
            MenuEntry backMenuEntry = new MenuEntry("Back");

            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(backMenuEntry);
        }

        #endregion
    }
}
