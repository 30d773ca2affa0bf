/*
 * Holds two client-repository operations: one replaces a client's schedule for one profile type,
 * and the other assembles a caregiver's profile for display. UpdateClientAvailabilityAsync works
 * through the EF context. It loads the client row, queues removal of that profile type's
 * availability rows, sets schedule fields on the client, adds new day rows for a day-based
 * schedule, and commits everything with one SaveChangesAsync call. ViewCaregvierProfile reads a
 * stored-procedure DataSet through DbHelper, then enriches it from the context with CDN document
 * paths and age-group labels. Both report their outcome through a ResponseViewModel.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Quadanix.DataLayer;
using Quadanix.DataLayer.QuadanixContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Library.ViewModels.Client;
using Microsoft.Extensions.Logging;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// A missing client row gives a 404 response. Any exception thrown inside the try block,
        /// including the ArgumentException validation failures below, is caught and reported as a
        /// 500.
        /// </summary>
        public async Task<ResponseViewModel> UpdateClientAvailabilityAsync(ClientAvailabilityUpdateRequest request, Guid userId)
        {
            var response = new ResponseViewModel();

            try
            {
                // Get client
                var client = await _context.ClientDetails.FirstOrDefaultAsync(x => x.ClientId == userId);
                if (client == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                    return response;
                }

                // Delete existing availability records for this client and profile type
                var existingAvailabilities = await _context.ClientAvailabilities
                    .Where(x => x.ClientId == userId && x.ProfileType == request.ProfileType)
                    .ToListAsync();

                if (existingAvailabilities.Any())
                {
                    // RemoveRange only marks the rows for deletion. Nothing is deleted until
                    // SaveChangesAsync runs, so a validation exception further down leaves the
                    // stored rows as they were.
                    _context.ClientAvailabilities.RemoveRange(existingAvailabilities);
                }

                // Handle Flexible schedule type
                if (request.ScheduleType == (byte)ScheduleType.Hours) // Flexible
                {
                    // For an hours-based schedule, the old day rows removed above are not
                    // replaced. Switching from days to hours therefore clears them once the save
                    // runs.
                    if (!request.TotalHoursPerWeek.HasValue)
                    {
                        throw new ArgumentException("TotalHoursPerWeek is required for Flexible schedule");
                    }

                    // Update ClientDetails based on profile type
                    if (request.ProfileType == (byte)ProfileType.Independent)
                    {
                        // If ProfileType matches neither Independent nor Associated, no schedule
                        // field changes. The availability rows are still replaced, and the audit
                        // fields are still stamped.
                        client.IndependentScheduleType = request.ScheduleType;
                        client.IndependentHoursAvailablePerWeek = request.TotalHoursPerWeek;
                    }
                    else if (request.ProfileType == (byte)ProfileType.Associated)
                    {
                        client.AssociatedScheduleType = request.ScheduleType;
                        client.AssociatedHoursAvailablePerWeek = request.TotalHoursPerWeek;
                    }
                }
                // Handle Specific schedule type
                else if (request.ScheduleType == (byte)ScheduleType.Days) // Specific
                {
                    // A null or empty SpecificLists is rejected here, before any new rows are
                    // built.
                    if (request.SpecificLists == null || !request.SpecificLists.Any())
                    {
                        throw new ArgumentException("SpecificLists is required for Specific schedule");
                    }

                    // Update ClientDetails based on profile type
                    if (request.ProfileType == (byte)ProfileType.Independent)
                    {
                        client.IndependentScheduleType = request.ScheduleType;
                        // The weekly hours are set to 0 rather than left as they were, so a
                        // day-based profile does not keep an old hours total.
                        client.IndependentHoursAvailablePerWeek = 0;
                    }
                    else if (request.ProfileType == (byte)ProfileType.Associated)
                    {
                        client.AssociatedScheduleType = request.ScheduleType;
                        client.AssociatedHoursAvailablePerWeek = 0;
                    }

                    // Create ClientAvailability records
                    var availabilities = request.SpecificLists.Select(schedule => new ClientAvailability
                    {
                        ClientId = userId,
                        ProfileType = request.ProfileType,
                        Day = (byte)schedule.Day,
                        StartTime = schedule.StartTime,
                        EndTime = schedule.EndTime
                    }).ToList();

                    // Each entry in SpecificLists becomes one row, with its Day cast to byte. A
                    // ScheduleType that is neither Hours nor Days skips both branches, so only the
                    // deletion and the audit update happen.
                    _context.ClientAvailabilities.AddRange(availabilities);
                }

                // Update audit fields
                client.UpdatedBy = userId;
                client.UpdatedOn = DateTime.UtcNow;

                // This one call persists the deletions, the inserts and the client changes
                // together.
                await _context.SaveChangesAsync();

                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.ClientSchedule);
            }
            catch (Exception ex)
            {
                // The caller only sees the generic message. The exception itself is logged
                // together with the user id.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                _logger.LogError(ex, "UpdateClientAvailabilityAsync : Error occurred while updating client schedule for user {UserId}", userId);
            }

            return response;
        }

        /// <summary>
        /// Looks up the caregiver by careGiverId. There is no try/catch here, so failures from the
        /// stored procedure or the context reach the caller.
        /// </summary>
        public async Task<ResponseViewModel> ViewCaregvierProfile(Guid careGiverId, Guid userId)
        {
            var response = new ResponseViewModel();

            // GetValue<int> yields 0 when the USCountryId key is absent from configuration.
            int UScountryId = _configuration.GetValue<int>("USCountryId");
            SqlParameter[] parameters =
            [
                new("@UserId", careGiverId), new("@USCountryId", UScountryId)
            ];

            // The procedure's result sets are read by position: table 0 holds the profile and
            // table 6 holds the documents.
            DataSet ds = await DbHelper.GetDataSet("sp_GetCaregiverProfileDetailsById", CommandType.StoredProcedure, parameters, ConnectionString);

            var profileDetail = new ViewCaregiverProfileModel();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Only the first row of the profile table is mapped.
                profileDetail = ds.Tables[0].ConvertToList<ViewCaregiverProfileModel>().FirstOrDefault();
                profileDetail.DocumentsList = ds.Tables[6].ConvertToList<CaregiverDocuments>().ToList();

                if (profileDetail.DocumentsList.Count != 0)
                {
                    // The first Settings row supplies the CDN base and the document folder name.
                    var file = _context.Settings.FirstOrDefault();
                    if (file != null)
                    {
                        // When the CDN URL is empty, the document paths stay exactly as the
                        // procedure returned them.
                        if (!string.IsNullOrEmpty(file.Cdnurl))
                        {
                            foreach (var item in profileDetail.DocumentsList)
                            {
                                // The three parts are concatenated without adding separators. For
                                // example, "X/" + "docs/" + "a.pdf" becomes "X/docs/a.pdf".
                                item.DocPath = file.Cdnurl + file.CaregiverDocumentFolderName + item.DocPath;
                            }
                        }
                    }
                }

                // Matches each age-group value recorded for the caregiver to its label in the
                // "AgeGroup" enum group, producing the label names.
                var ageGroupValues = await _context.CaregiverAgeWorkeds
                    .Join(_context.EnumLabelValues,
                     ageworked => ageworked.Agegroup,
                     ea => ea.Value,
                     (ageworked, ea) => new { ageworked, ea })
                    .Where(joined => joined.ageworked.Caregiverid == careGiverId && joined.ea.GroupName == "AgeGroup").Select(joined => joined.ea.Name)
                    .ToListAsync();

                // The names are joined with a comma and a space, so ["Infants", "Toddlers"]
                // becomes "Infants, Toddlers". No matches gives an empty string.
                profileDetail.AgesWorked = ageGroupValues != null ? string.Join(", ", ageGroupValues) : string.Empty;

                response.Status = true;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                response.Data = profileDetail;
            }
            else
            {
                // This branch runs when the DataSet is null, has no tables, or its first table has
                // no rows.
                response.Status = false;
                response.Code = 404;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
            }

            return response;
        }
    }
}
