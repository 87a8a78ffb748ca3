/*
 * Flat API view of a user, filled field by field from the domain User.
 */
using Cyrovio.Common.BusinessLayer.User;

namespace Cyrovio.Api.Common.Models
{
    public class UserModel
    {
        public string fullname;
        public int id;
        public string code;

        public UserModel(User domainEntity = null)
        {

        }

        public bool FillFromDomainEntity(User domainEntity)
        {
            // Needs a non-null user, since its members are read directly; the method always
            // returns true.
            id = domainEntity.ID;
            fullname = domainEntity.FullName;
            code = domainEntity.PersonelCode;
            return true;
        }
    }
}
