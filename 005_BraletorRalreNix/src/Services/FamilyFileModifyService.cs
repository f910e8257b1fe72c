/*
 * Records the current user into a family file in two stages. RecordUserInfo gets the user from the
 * user service and opens the file through FamilyFileModifier.Create. It then writes the user name
 * as a family parameter, and only if that succeeds writes the id and name into the tracking
 * schema. A missing service, a failed lookup, a null user or an unopenable file each yields false.
 * The schema step's result becomes the final result.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Basic;
using Result = Braletor.Goujianwu.Tools.Basic.Result;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using System;
using System.Threading.Tasks;

namespace Braletor.RalreNix.Services
{
    internal class FamilyFileModifyService : LogObject, IFamilyFileModifyService
    {
        public IFamilyFileModifier GetModifier(string familyFileFullName)
        {
            return FamilyFileModifier.Create(familyFileFullName);
        }

        public async Task<bool> RecordUserInfo(string familyFileFullName)
        {
            try
            {
                IUserService userService = this.Container.GetService<IUserService>();
                if (userService == null)
                {
                    return false;
                }
                var getUserResult = await userService.GetUser();
                if (getUserResult.Result != Result.OK)
                {
                    return false;
                }
                UserEntity user = getUserResult.Data;
                if (user == null)
                {
                    return false;
                }
                IFamilyFileModifier modifier = this.GetModifier(familyFileFullName);
                if (modifier == null)
                {
                    return false;
                }
                // A null user id is passed on as null rather than rejected here.
                if (!(await modifier.RecordUserAsParameter(user.Id?.ToString(), user.Name)))
                {
                    // The modifier is finished on this failure path too, so the opened family
                    // document is closed before returning.
                    modifier.Finish();
                    return false;
                }
                bool result = await modifier.RecordUserAsSchema(user.Id?.ToString(), user.Name);
                modifier.Finish();
                return result;
            }
            catch(Exception ex)
            {
                Error(ex);
                return false;
            }
        }
    }
}
