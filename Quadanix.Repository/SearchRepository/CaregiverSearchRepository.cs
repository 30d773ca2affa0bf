/*
 * Reads a client's saved search criteria and runs a caregiver search stored procedure. Each result
 * is wrapped in a ResponseViewModel carrying a status flag, an HTTP-style code and a
 * resource-based message. The criteria read goes through the EF context. The search turns the
 * request's availability list into a table-valued parameter and calls the procedure through
 * DbHelper using the configured connection string. Both methods catch every exception and return a
 * 500 response instead of throwing.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.SearchRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Kendo.Mvc.Extensions;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Quadanix.Repository.SearchRepository
{
    public class CaregiverSearchRepository : ICaregiverSearchRepository
    {
        private readonly ILogger<CaregiverSearchRepository> _logger;
        private readonly QuadanixContext _context;
        /// <summary>
        /// Connection string for the raw ADO.NET call in SearchCaregiversAsync, which does not go
        /// through the EF context.
        /// </summary>
        private readonly string ConnectionString;

        public CaregiverSearchRepository(QuadanixContext context,
            ILogger<CaregiverSearchRepository> logger,
            IConfiguration configuration)
        {
            _context = context;
            _logger = logger;
            // A missing "DefaultConnection" entry makes construction throw a
            // NullReferenceException, so the repository cannot be created without it.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException(nameof(ConnectionString));
        }

      

        /// <summary>
        /// Client serach criteria
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetClientSearchCriteriaAsync(Guid clientId)
        {
            ResponseViewModel response = new Library.ViewModels.Common.ResponseViewModel();
            try
            {
                // Projects only the profile flags, schedule types and weekly hours; FirstOrDefault
                // yields null when no detail row exists for the client.
                var vm = _context.ClientDetails.Where(c => c.ClientId == clientId)
                    .Select(x => new
                    {
                        x.ClientId,
                        x.IsIndependentClient,
                        x.IsAssociatedClient,
                        x.IndependentScheduleType,
                        x.AssociatedScheduleType,
                        x.IndependentHoursAvailablePerWeek,
                        x.AssociatedHoursAvailablePerWeek
                    }).FirstOrDefault();
                // No detail row for the client gives a 404 and stops before any availability query
                // runs.
                if (vm == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.Clientdetails);
                    return response;
                }

                SearchCriteriaViewModel filter = new SearchCriteriaViewModel
                {
                    Id = vm.ClientId
                };

                // Associated is checked first, so a client flagged both associated and independent
                // gets the associated availability, schedule type and hours. When neither flag is
                // true, only Id is set on the filter.
                if (vm.IsAssociatedClient == true)
                {
                    // The profile type filter keeps the client's rows for the other profile out of
                    // the list.
                    filter.AvailabilityList = _context.ClientAvailabilities.Where(x => x.ClientId == clientId && x.ProfileType == (byte)ProfileType.Associated)
                                 .Select(x => new AvailabilityListModel()
                                 {
                                     Day = x.Day,
                                     StartTime = x.StartTime,
                                     EndTime = x.EndTime
                                 }).ToList();
                    filter.ScheduleType = vm.AssociatedScheduleType;
                    filter.HoursAvailablePerweek = vm.AssociatedHoursAvailablePerWeek;
                }
                else if (vm.IsIndependentClient == true)
                {
                    filter.AvailabilityList = _context.ClientAvailabilities.Where(x => x.ClientId == clientId && x.ProfileType == (byte)ProfileType.Independent)
                                 .Select(x => new AvailabilityListModel()
                                 {
                                     Day = x.Day,
                                     StartTime = x.StartTime,
                                     EndTime = x.EndTime
                                 }).ToList();

                    filter.ScheduleType = vm.IndependentScheduleType;
                    filter.HoursAvailablePerweek = vm.IndependentHoursAvailablePerWeek;
                }

                // Success is reported even when neither profile flag matched and the filter holds
                // only the client id.
                response.Data = filter;
                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Clientsearchcriteria);
            }
            catch (Exception)
            {
                // Any failure in the queries above ends here with a generic 500 message and
                // nothing logged.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        public async Task<ResponseViewModel> SearchCaregiversAsync(CaregiverSearchFilterModel request, Guid clientid)
        {
            ResponseViewModel response = new Library.ViewModels.Common.ResponseViewModel();
            try
            {
                // A structured parameter maps DataTable columns by position, so this column order
                // and these types must line up with dbo.udt_TimezoneAvailabilityDayList.
                DataTable dt = new DataTable();
                dt.Columns.Add("SelectedDay", typeof(Byte));
                dt.Columns.Add("SelectedStartTime", typeof(TimeSpan));
                dt.Columns.Add("SelectedEndTime", typeof(TimeSpan));

                dt.Columns.Add("DayStartDay", typeof(Byte));
                dt.Columns.Add("DayStartTime", typeof(TimeSpan));
                dt.Columns.Add("DayEndDay", typeof(Byte));
                dt.Columns.Add("DayEndTime", typeof(TimeSpan));

                dt.Columns.Add("TimeStartDay", typeof(Byte));
                dt.Columns.Add("TimeStartTime", typeof(TimeSpan));
                dt.Columns.Add("TimeEndDay", typeof(Byte));
                dt.Columns.Add("TimeEndTime", typeof(TimeSpan));

                // A null or empty availability list still sends the table, with zero rows.
                if (request.AvailabilityList != null && request.AvailabilityList.Count > 0)
                {
                    foreach (AvailabilityListModel dr in request.AvailabilityList)
                    {
                        // StartTime and EndTime are dereferenced with .Value, so a null one throws
                        // and ends in the 500 branch. A missing DayDetail or TimeDetail makes its
                        // four cells null through the ?. chain. For example, Day 2, 09:00–17:00
                        // with no TimeDetail fills the first seven columns and leaves the last
                        // four empty.
                        dt.Rows.Add(dr.Day, dr.StartTime.Value.ToTimeSpan(), dr.EndTime.Value.ToTimeSpan()
                            , dr.DayDetail?.StartDay, dr.DayDetail?.StartDayDateTime.ToTimeOnly().ToTimeSpan()
                            , dr.DayDetail?.EndDay, dr.DayDetail?.EndDayDateTime.ToTimeOnly().ToTimeSpan()

                            , dr.TimeDetail?.StartDay, dr.TimeDetail?.StartDayDateTime.ToTimeOnly().ToTimeSpan()
                            , dr.TimeDetail?.EndDay, dr.TimeDetail?.EndDayDateTime.ToTimeOnly().ToTimeSpan()
                            );
                    }
                }
                // Optional filters fall back to DBNull.Value so the procedure receives SQL NULL
                // rather than having the parameter omitted.
                SqlParameter[] parameters = new SqlParameter[]
               {
                    new SqlParameter("@ClientId", clientid),
                    new SqlParameter("@ScheduleType", request.ScheduleType),
                    new SqlParameter("@ClientSchedule", SqlDbType.Structured){ TypeName = "dbo.udt_TimezoneAvailabilityDayList",Value= dt },
                    new SqlParameter("@ExperienceMin", request.Experience ?? (object)DBNull.Value),
                    new SqlParameter("@SortBy", request.SortBy ?? (object)DBNull.Value),
                    new SqlParameter("@WeeklyHours", request.WeeklyHours ?? (object)DBNull.Value),
                    new SqlParameter("@DistanceMiles", request.Distance ?? (object)DBNull.Value),
                    new SqlParameter("@PageNumber", request.PageNumber),
                    new SqlParameter("@PageSize" , request.PageSize),
                    new SqlParameter("@IsDayLightSaving",request.IsDayLightSaving),
                    new SqlParameter("@TimeZoneType",request.TimeZoneType),
                    new SqlParameter("@ZipCode",request.ZipCode)
               };

                CaregiverSearchDataModel output = new CaregiverSearchDataModel();
                // The procedure is expected to return a status table first and the caregiver rows
                // second.
                DataSet dataSet = await DbHelper.GetDataSet("[SP_SearchCaregiversForClientWithTimeZone]", CommandType.StoredProcedure, parameters, ConnectionString);
                
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // Reads ReturnCode from the first row of the first table. If that table has no
                    // rows, this throws and the catch returns 500.
                    int returncode = dataSet.Tables[0].Rows[0].Field<Int32>("ReturnCode");
                    // The only code checked is -1, which the procedure uses for an unknown zip
                    // code. Any other value is treated as success.
                    if (returncode == -1)
                    {
                        //Invalid Zip Code 
                        response.Status = false;
                        response.Code = 404;
                        response.Message = CommonResources.InvalidPostalCode;
                        return response;
                    }
                        // Rows of the second table are mapped to CaregiverSearchViewModel. If the
                        // procedure returns only one table, the indexer throws and the call ends
                        // in the 500 branch.
                        output.CaregiverList = GlobalCode.ConvertToList<CaregiverSearchViewModel>(dataSet.Tables[1]).ToList();
                        // Total comes from the first returned row's TotalRecordCount rather than
                        // the list length, so it can exceed PageSize. An empty page gives 0.
                        output.Total = output.CaregiverList != null && output.CaregiverList.Count() > 0 ? output.CaregiverList.FirstOrDefault()?.TotalRecordCount ?? 0 : 0;

                        response.Data = output;
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                }
                else
                {
                    // A null DataSet or one with no tables is reported as no caregivers found.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
                output = null;
            }
            catch (Exception ex)
            {
                // Unlike the criteria lookup, this path logs the exception before returning the
                // generic 500 response.
                _logger.LogError(ex, "Error in SearchCaregiversAsync");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
    }
}
