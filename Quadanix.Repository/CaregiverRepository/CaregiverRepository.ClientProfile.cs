/*
 * Looks up one client's profile with a stored procedure and returns it inside a ResponseViewModel,
 * with a not-found response when the procedure yields nothing.
 */
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Common;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Net;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Google.Apis.Util;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Only clientId is sent to the procedure; the result's Data carries a
        /// ViewClientProfileModel on success.
        /// </summary>
        public async Task<ResponseViewModel> ViewClientProfile(Guid clientId, Guid userId)
        {
            var resultModel = new ResponseViewModel();


            SqlParameter[] sqlParameters =
            {
                new SqlParameter("@ClientId", clientId)

            };


            var dt = DbHelper.GetDataTable("sp_CaregvierViewClientProfile", CommandType.StoredProcedure,
                sqlParameters, ConnectionString);

            // A null table or a table with zero rows both give a 404 code with Status false and
            // Data left unset.
            if (dt == null || dt.Rows.Count == 0)
            {
                resultModel.Status = false;
                resultModel.Code = (int)HttpStatusCode.NotFound;
                resultModel.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
            }
            else
            {

                // Only the first row is read. Text columns that are DBNull become empty strings
                // through ToString, while Gender, CountryId, StateId and Age become null. Numeric
                // IDs and Age pass through Int16, so "45" gives 45 but a value above 32767 throws
                // OverflowException. Gender is read as a byte, cast to the Gender enum and
                // replaced by its description.
                var data = new ViewClientProfileModel()
                {
                    Id = Guid.Parse(dt.Rows[0]["Id"].ToString()),
                    FirstName = dt.Rows[0]["FirstName"].ToString(),
                    LastName = dt.Rows[0]["LastName"].ToString(),
                    Gender = dt.Rows[0]["Gender"] != null && dt.Rows[0]["Gender"] != DBNull.Value
                    ? ((Gender)Convert.ToByte(dt.Rows[0]["Gender"])).GetDescription()
                    : null,
                    Address = dt.Rows[0]["Address"].ToString(),
                    CountryId = dt.Rows[0]["CountryId"] == null || dt.Rows[0]["CountryId"] == DBNull.Value ? null : Convert.ToInt32(Convert.ToInt16(dt.Rows[0]["CountryId"].ToString())),
                    StateId = dt.Rows[0]["StateId"] == null || dt.Rows[0]["StateId"] == DBNull.Value ? null : Convert.ToInt32(Convert.ToInt16(dt.Rows[0]["StateId"].ToString())),
                    City = dt.Rows[0]["City"].ToString(),
                    Goals = dt.Rows[0]["Goals"].ToString(),
                    Age = dt.Rows[0]["Age"] == null || dt.Rows[0]["Age"] == DBNull.Value ? null : Convert.ToInt32(Convert.ToInt16(dt.Rows[0]["Age"].ToString())),
                    ProfilePhotoPath = dt.Rows[0]["ProfilePhotoPath"].ToString()
                };
                // Code is not assigned on success, so it keeps whatever default ResponseViewModel
                // gives it.
                resultModel.Status = true;
                resultModel.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
                resultModel.Data = data;

            }
            return resultModel;

        }

     
    }
}
