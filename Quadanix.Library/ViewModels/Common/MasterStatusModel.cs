/*
 * Defines lookup and status-change shapes, all in the nested MasterStatusModel namespace. These
 * are an id filter for fetching enum lists, a generic id and name pair, and a bundle of named
 * lookup lists. It also holds country and state entries and status updates with or without a
 * reason. Every list in AllEnumMasterList uses NameIdModel, so each lookup is read the same way.
 */
using System;
using System.Collections.Generic;


namespace Quadanix.Library.ViewModels.Common
{
    namespace MasterStatusModel
    {

        public class GetEnumlistRequestModel
        {
            /// <summary>
            /// Nullable, so a request may carry no type ids at all.
            /// </summary>
            public List<int>? TypeIds { get; set; }
        }

        public class NameIdModel
        {
            public int Id { get; set; }
            /// <summary>
            /// Defaults to an empty string, so Name is not null unless null is assigned.
            /// </summary>
            public string Name { get; set; } = string.Empty;
        }

        public class AllEnumMasterList
        {
            /// <summary>
            /// None of these lists is initialized, so each stays null until assigned, and a reader
            /// must check each one before use.
            /// </summary>
            public List<NameIdModel> StatusList { get; set; }
            public List<NameIdModel> GenderList { get; set; }
            public List<NameIdModel> AgencyLeadStausList { get; set; }
            public List<NameIdModel> ApprovalStatusList { get; set; }
            public List<NameIdModel> MeetingStatusList { get; set; }
            public List<NameIdModel> AgeGroupList { get; set; }
            public List<NameIdModel> AdminRoleList { get; set; }
            public List<NameIdModel> AgencyRoleList { get; set; }
            public List<NameIdModel> CountryList { get; set; }
            public List<NameIdModel> CaregiverDocTypeList { get; set; }
            public List<NameIdModel> CommunicationStyleList { get; set; }
            public List<NameIdModel> AdaptiveEquipmentList { get; set; }
            public List<NameIdModel> MeetingRequestTypeList { get; set; }
            public List<NameIdModel> SupportTicketStatusList { get; set; }
            public List<NameIdModel> CaregiverApprovalStatusList { get; set; }
            public List<NameIdModel> UserTypeList { get; set; }
            public List<NameIdModel> ProfileTypeList { get; set; }
            public List<NameIdModel> SubscriptionStatusList { get; set; }
            public List<NameIdModel> CheckrStatusForAdminList { get; set; }
        }

        public class CountryListModel
        {
            public int CountryId { get; set; }
            public string CountryName { get; set; } = string.Empty;
        }

        public class StateListModel
        {
            public int StateId { get; set; }
            /// <summary>
            /// Each state entry carries a CountryId alongside its own StateId.
            /// </summary>
            public int CountryId { get; set; }
            public string StateName { get; set; } = string.Empty;
        }

        public class UpdateStatusModel
        {
            public Guid Id { get; set; }
            /// <summary>
            /// Status is an int here, while list models such as AdminClientListViewModel hold
            /// status as a byte.
            /// </summary>
            public int Status { get; set; }
        }

        public class UpdateStatuswithReasonModel
        {
            public Guid Id { get; set; }
            public int Status { get; set; }
            /// <summary>
            /// The only addition to the UpdateStatusModel shape, and it is optional.
            /// </summary>
            public string? Reason { get; set; }
        }

    }
}
