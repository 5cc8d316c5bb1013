/*
 * Outcome of one version check: whether a newer version exists, plus both version names.
 */
namespace Container
{
    public class VersionCheckInfo
    {
        public bool NewVersionAvailable { get; set; }
        public string CurrentVersionName { get; set; }
        public string NewVersionName { get; set; }
    }
}
