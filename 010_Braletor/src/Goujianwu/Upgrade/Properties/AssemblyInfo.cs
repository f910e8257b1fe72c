using System.Runtime.CompilerServices;

// UpgradeManager's constructor is internal; the tests create it as Program does.
[assembly: InternalsVisibleTo("Upgrade.Tests")]
