/*
 * Two low-priority Hangfire jobs, each awaiting a single repository call with no arguments. One
 * has the client-subscription job repository check subscription plans. The other has the common
 * repository refresh zip code coordinates from Mapbox. All the work happens in the repositories.
 */
using Hangfire;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.MeetingRepository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quadanix.API.BackgroundJobs
{
public class SubscriptionValidationJob
    {
        private readonly IClientSubscriptionJobRepository _subscriptionJobRepository;
        private readonly ICommonRepository _commonRepository;

        /// <summary>
        /// Each job method uses only one of the two injected repositories.
        /// </summary>
        public SubscriptionValidationJob(IClientSubscriptionJobRepository subscriptionJobRepository, ICommonRepository commonRepository)
        {
            _subscriptionJobRepository = subscriptionJobRepository;
            _commonRepository = commonRepository;
        }

        [Queue("low")] // lower priority queue
        public async Task ExecuteSubscriptionAsync()
        {
            await _subscriptionJobRepository.AutoCheckSubscriptionPlanAsync();
        }

        [Queue("low")] // lower priority queue
        public async Task UpdateZipCodeCoordinatesFromMapboxAsync()
        {
            await _commonRepository.UpdateZipCodeCoordinatesFromMapboxAsync();
        }



    }

}
