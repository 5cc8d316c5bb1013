namespace Container.HelpControl
{
    /// <summary>
    /// Represents the mode of the UpdateCheckView windows. The update code assumes that:
    /// - the first mode is NewVersionAvailable
    /// - the second mode is NoNewVersion
    /// </summary>
    public enum UpdateCheckViewWindowMode { NewVersionAvailable, NoNewVersion };
}
