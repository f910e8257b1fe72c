/*
 * Checks for and runs upgrades. CheckUpgrade returns an UpgradeStatus and takes a handleVersion
 * callback of a flag and an UpgradeEntity. Ignore takes a completion callback. Progress and
 * completion are raised as events.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Upgrade;
using Braletor.Goujianwu.Core.Events;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IGoujianwuUpgrade
	{
		event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		event EventHandler UpgradeCompleted;

		Task<UpgradeStatus> CheckUpgrade(Action<bool, UpgradeEntity> handleVersion);

		void Ignore(Action complete);

		void Upgrade();
	}
}
