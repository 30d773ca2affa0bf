/*
 * Reads a caregiver's saved profile to build default client-search criteria, and runs the client
 * search itself against a stored procedure. Criteria come from either the associated or the
 * independent profile through the EF context; the search packs the caregiver's availability into a
 * table-valued parameter and maps the returned result sets into a paged client list. Both methods
 * report their outcome through a ResponseViewModel with Status, an HTTP-style Code and a Message,
 * and turn any exception into a logged 500 response. They share no state beyond the injected
 * context and connection string, so they can be called in any order.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.SearchRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Kendo.Mvc.Extensions;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Quadanix.Repository.SearchRepository
{
    /// <summary>
    /// Uses two data paths: EF queries through QuadanixContext for profile reads, and raw ADO.NET
    /// through DbHelper with the configured connection string for the stored-procedure search.
    /// </summary>
    public class ClientSearchRepository : IClientSearchRepository
    {
        private readonly ILogger<ClientSearchRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly string ConnectionString;

        public ClientSearchRepository(QuadanixContext context, ILogger<ClientSearchRepository> logger, IConfiguration configuration)
        {
            _context = context;
            _logger = logger;
            // A missing "DefaultConnection" entry makes construction throw, so the repository
            // can't be created without a connection string.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
        }
        /// <summary>
        /// Returns 404 when the caregiver has no details row. Otherwise returns 200 with
        /// availability, schedule type and weekly hours taken from one profile; if neither profile
        /// flag is true, only Id is filled in.
        /// </summary>
        public async Task<ResponseViewModel> GetCaregiverSearchCriteriaAsync(Guid caregiverId)
        {
            ResponseViewModel responseViewModel = new ResponseViewModel();
            try
            {
                // Projects only the needed columns; FirstOrDefault yields null when no row
                // matches, which the next check handles.
                var caregiverDetails = _context.CaregiversDetails.Where(c => c.CaregiverId == caregiverId).Select(x => new
                {
                    x.CaregiverId,
                    x.IsIndependentCaregiver,
                    x.IsAssociatedCaregiver,
                    x.IndependentScheduleType,
                    x.AssociatedScheduleType,
                    x.IndependentHoursAvailablePerWeek,
                    x.AssociatedHoursAvailablePerWeek,
                }).FirstOrDefault();

                if (caregiverDetails == null)
                {
                    responseViewModel.Status = false;
                    responseViewModel.Code = 404;
                    responseViewModel.Message = string.Format(CommonResources.NotFound, CommonResources.Caregiverdetails);
                    return responseViewModel;
                }
                var searchCriteriaModel = new SearchCriteriaViewModel
                {
                    Id = caregiverDetails.CaregiverId
                };

                // Associated is checked first, so a caregiver flagged as both associated and
                // independent gets the associated profile's values.
                if (caregiverDetails.IsAssociatedCaregiver == true)
                {
                    // The enum is cast to int to compare with the stored ProfileType column,
                    // keeping only slots saved under this profile.
                    searchCriteriaModel.AvailabilityList = _context.CaregiversAvailabilities.Where(x => x.CaregiverId == caregiverId && x.ProfileType == (int)ProfileType.Associated).Select(x => new AvailabilityListModel
                    {
                        Day = x.Day,
                        StartTime = x.StartTime,
                        EndTime = x.EndTime
                    }).ToList();
                    searchCriteriaModel.ScheduleType = caregiverDetails.AssociatedScheduleType;
                    searchCriteriaModel.HoursAvailablePerweek = caregiverDetails.AssociatedHoursAvailablePerWeek;
                }
                else if (caregiverDetails.IsIndependentCaregiver == true)
                {
                    searchCriteriaModel.AvailabilityList = _context.CaregiversAvailabilities.Where(x => x.CaregiverId == caregiverId && x.ProfileType == (int)ProfileType.Independent).Select(x => new AvailabilityListModel
                    {
                        Day = x.Day,
                        StartTime = x.StartTime,
                        EndTime = x.EndTime
                    }).ToList();
                    searchCriteriaModel.ScheduleType = caregiverDetails.IndependentScheduleType;
                    searchCriteriaModel.HoursAvailablePerweek = caregiverDetails.IndependentHoursAvailablePerWeek;
                }

                responseViewModel.Data = searchCriteriaModel;
                responseViewModel.Status = true;
                responseViewModel.Code = 200;
                responseViewModel.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Caregiversearchcriteria);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in GetCaregiverSearchCriteriaAsync");
                responseViewModel.Status = false;
                responseViewModel.Code = 500;
                responseViewModel.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return responseViewModel;
        }

        /// <summary>
        /// Sends the filter and the caregiver's availability to the search procedure. A ReturnCode
        /// of -1 in the first result set is reported as an invalid postal code, and client rows are
        /// read from the second result set.
        /// </summary>
        public async Task<ResponseViewModel> SearchClientsAsync(ClientSearchFilterModel request, Guid caregiverId)
        {
            ResponseViewModel responseViewModel = new ResponseViewModel();
            try
            {
                // The columns must line up in order and type with
                // dbo.udt_TimezoneAvailabilityDayList, because each row below is added by position
                // rather than by column name.
                DataTable CaregiverScheduleDataTable = new DataTable();
                CaregiverScheduleDataTable.Columns.Add("SelectedDay", typeof(byte));
                CaregiverScheduleDataTable.Columns.Add("SelectedStartTime", typeof(TimeSpan));
                CaregiverScheduleDataTable.Columns.Add("SelectedEndTime", typeof(TimeSpan));
                CaregiverScheduleDataTable.Columns.Add("DayStartDay", typeof(byte));
                CaregiverScheduleDataTable.Columns.Add("DayStartTime", typeof(TimeSpan));
                CaregiverScheduleDataTable.Columns.Add("DayEndDay", typeof(byte));
                CaregiverScheduleDataTable.Columns.Add("DayEndTime", typeof(TimeSpan));
                CaregiverScheduleDataTable.Columns.Add("TimeStartDay", typeof(byte));
                CaregiverScheduleDataTable.Columns.Add("TimeStartTime", typeof(TimeSpan));
                CaregiverScheduleDataTable.Columns.Add("TimeEndDay", typeof(byte));
                CaregiverScheduleDataTable.Columns.Add("TimeEndTime", typeof(TimeSpan));
                // With a null or empty availability list, the table-valued parameter is sent with
                // no rows.
                if (request.AvailabilityList != null && request.AvailabilityList.Count > 0)
                {
                    foreach (var item in request.AvailabilityList)
                    {
                        // StartTime and EndTime are read with .Value, so a missing time throws and
                        // ends in the 500 branch. When DayDetail or TimeDetail is absent, the
                        // null-conditional chain leaves those columns null. Only the time portion
                        // is sent as a TimeSpan; the matching day goes in its own byte column.
                        CaregiverScheduleDataTable.Rows.Add(
                            item.Day,
                            item.StartTime.Value.ToTimeSpan(),
                            item.EndTime.Value.ToTimeSpan(),
                            item.DayDetail?.StartDay,
                            item.DayDetail?.StartDayDateTime.ToTimeOnly().ToTimeSpan(),
                            item.DayDetail?.EndDay,
                            item.DayDetail?.EndDayDateTime.ToTimeOnly().ToTimeSpan(),
                            item.TimeDetail?.StartDay,
                            item.TimeDetail?.StartDayDateTime.ToTimeOnly().ToTimeSpan(),
                            item.TimeDetail?.EndDay,
                            item.TimeDetail?.EndDayDateTime.ToTimeOnly().ToTimeSpan()
                        );
                    }
                }

                // A SqlParameter whose value is null is not sent as SQL NULL, so the optional
                // weekly hours, distance and sort use DBNull.Value instead.
                var parameters = new[]
                {
                new SqlParameter("@PageNumber", request.PageNumber),
                new SqlParameter("@PageSize", request.PageSize),
                new SqlParameter("@CaregiverId", caregiverId),
                new SqlParameter("@ScheduleType", request.ScheduleType),
                new SqlParameter("@WeeklyHours", request.WeeklyHours ?? (object)DBNull.Value),
                new SqlParameter("@DistanceMiles", request.Distance ?? (object)DBNull.Value),
                new SqlParameter("@CaregiverSchedule", SqlDbType.Structured)
                {
                    TypeName = "dbo.udt_TimezoneAvailabilityDayList",
                    Value =  CaregiverScheduleDataTable
                },
                  new SqlParameter("@SortBy", request.SortBy ?? (object)DBNull.Value),
                  new SqlParameter("@IsDayLightSaving", request.IsDayLightSaving),
                  new SqlParameter("@TimeZoneType", request.TimeZoneType),
                  new SqlParameter("@ZipCode",request.ZipCode)
                };

                ClientSearchDataModel clientSearch = new ClientSearchDataModel();
                var ds = await DbHelper.GetDataSet("[SP_SearchClientsForCaregiverWithTimeZone]", CommandType.StoredProcedure, parameters, ConnectionString);

                // A null DataSet, or one with no tables, falls to the 404 branch.
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Reads the status row from the first table before any client data. If that
                    // table has no rows, Rows[0] throws and the catch returns 500.
                    if(ds.Tables[0].Rows[0].Field<int>("ReturnCode") == -1)
                    {
                        responseViewModel.Status = false;
                        responseViewModel.Code = 404;
                        responseViewModel.Message = CommonResources.InvalidPostalCode;
                        return responseViewModel;
                    }
                    // The second result set holds the page of client rows, converted into view
                    // models.
                    clientSearch.ClientList = GlobalCode.ConvertToList<ClientSearchViewModel>(ds.Tables[1]).ToList();
                    // Total is read from the first row's TotalRecordCount. For example, a 10-row
                    // page out of 37 matches reports 37 when the procedure fills that column with
                    // the overall count; an empty page gives 0.
                    clientSearch.Total = clientSearch.ClientList?.Count() > 0 ? clientSearch.ClientList?.FirstOrDefault()?.TotalRecordCount ?? 0 : 0;
                    responseViewModel.Data = clientSearch;
                    responseViewModel.Status = true;
                    responseViewModel.Code = 200;
                    responseViewModel.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
                }
                else
                {
                    responseViewModel.Status = false;
                    responseViewModel.Code = 404;
                    responseViewModel.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
                // The response keeps its own reference to the search model, so clearing this local
                // does not affect the returned Data.
                clientSearch = null;
            }
            catch (Exception ex)
            {
                // Every failure, including database and conversion errors, is logged with the
                // exception and returned as a generic 500 message.
                _logger.LogError(ex, "Error in SearchClientsAsync");
                responseViewModel.Status = false;
                responseViewModel.Code = 500;
                responseViewModel.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return responseViewModel;
        }
    }
}
