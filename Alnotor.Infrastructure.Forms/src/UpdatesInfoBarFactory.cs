/*
 * Builds the updates info bar for a set of instances, or returns null when no message applies.
 * Create fetches the platform update info and hands it with the instance list to
 * CheckConditionForDisplayingInfo. That method walks a fixed priority chain and calls one
 * message-building method on a new view model, or returns null. The view keeps that result as its
 * DataContext, so a null DataContext means no bar.
 */
using System.Collections.Generic;
using System.Linq;
using Alnotor.Infrastructure.Forms.Controls;
using Alnotor.Infrastructure.Forms.ViewModels;

namespace Alnotor.Infrastructure.Forms
{
    public static class UpdatesInfoBarFactory
    {
        public static UpdatesInfoBarView Create(IEnumerable<InstanceDisplay> appsToUpdate)
        {
            // The result may be null; the chain below treats null the same as a platform that
            // cannot upgrade.
            var platformUpdate = UpdateRequestor.Instance.GetPlatformUpdate(false);

            var ret = new UpdatesInfoBarView {DataContext = CheckConditionForDisplayingInfo(platformUpdate, appsToUpdate)};
            // Returning null instead of an empty view tells the caller to show no bar.
            return ret.DataContext != null ? ret : null;
        }

        private static UpdatesInfoBarViewModel CheckConditionForDisplayingInfo(UpdatePlatformInfo updatePlatformInfo, IEnumerable<InstanceDisplay> appsToUpdate)
        {
            var resultViewModel = new UpdatesInfoBarViewModel(updatePlatformInfo, appsToUpdate);

            // Counts instances that have a newer version and expired support; only the
            // expired-support branch uses it, to choose among its four messages.
            var countOfUpdatesAppsWithExpiredSupport = appsToUpdate.Count(t => t.NewVersionInfo != null && t.SupportExpired);

            var updatePlatformInfoCanUpgrade = updatePlatformInfo != null && updatePlatformInfo.CanUpgrade;

            // Only the first matching condition is used. For example, an instance past its EndDate
            // with expired support is handled here, never by the SupportExpired branch.
            if (appsToUpdate.Any(t => t.EndDate < System.DateTime.Now))
            {
                if (updatePlatformInfoCanUpgrade)
                    resultViewModel.BuildInfoBarForPlatformIsAvailableUpdate();
                else
                    return null;
            }
            else if (appsToUpdate.Any(t => t.IsDeviceOfflineMoreThanTwoMonths))
            {
                if (updatePlatformInfoCanUpgrade)
                    resultViewModel.BuildInfoBarForPlatformIsAvailableUpdate();
                else if (appsToUpdate.Any(t => t.SupportExpiredMonthLater))
                    resultViewModel.SubscriptionExpirationWarningBuild();
                else
                    return null;
            }
            else if (appsToUpdate.Any(t => t.SupportExpired))
            {
                // Trace: upgrade possible and count 0 gives the platform message; no upgrade and
                // count 1 names that instance; count of 2 or more, or upgrade possible with count
                // 1 or more, gives the general updates message; no upgrade and count 0 gives the
                // plain expired message.
                if (updatePlatformInfoCanUpgrade && countOfUpdatesAppsWithExpiredSupport == 0)
                    resultViewModel.SubscriptionExpiredPlatformUpdateAvailableBuild();
                else if(countOfUpdatesAppsWithExpiredSupport == 1 && !updatePlatformInfoCanUpgrade)
                {
                    // First cannot throw here, since the count using the same predicate is exactly
                    // 1.
                    var displayString = appsToUpdate.First(t => t.NewVersionInfo != null && t.SupportExpired).DisplayString;
                    resultViewModel.SubscriptionExpiredDatabaseUpdateAvailableBuild(displayString);
                }
                else if (countOfUpdatesAppsWithExpiredSupport > 1 || updatePlatformInfoCanUpgrade)
                    resultViewModel.SubscriptionExpiredUpdatesAvailableBuild();
                else
                    resultViewModel.SubscriptionExpiredBuild();
            }
            else if (updatePlatformInfoCanUpgrade)
                resultViewModel.BuildInfoBarForPlatformIsAvailableUpdate();
            else if (appsToUpdate.Any(t => t.SupportExpiredMonthLater))
                resultViewModel.SubscriptionExpirationWarningBuild();
            else
                return null;
            return resultViewModel;
        }
    }
}
