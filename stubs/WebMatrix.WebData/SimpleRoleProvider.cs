// Stand-in for WebMatrix.WebData's SimpleRoleProvider: IsUserInRole looks the user and role up in
// the site's database; the other members are not supported.
using System;
using System.Collections.Specialized;
using System.Web.Security;
using WebMatrix.Data;

namespace WebMatrix.WebData {
    /// <summary>
    /// Unlike WebMatrix's SimpleRoleProvider, which keeps roles in its own tables, this stub throws
    /// NotSupportedException from every member but IsUserInRole and looks up fixed UserProfile and
    /// webpages tables.
    /// </summary>
    public class SimpleRoleProvider : RoleProvider {
        private string connectionStringName;

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config) {
            connectionStringName = config["connectionStringName"];
            config.Remove("connectionStringName");
            base.Initialize(name, config);
        }

        public override bool IsUserInRole(string username, string roleName) {
            using (var db = Database.Open(connectionStringName)) {
                return Convert.ToInt32(db.QueryValue(
                    "SELECT COUNT(*) FROM UserProfile u " +
                    "JOIN webpages_UsersInRoles ur ON ur.UserId = u.UserId " +
                    "JOIN webpages_Roles r ON r.RoleId = ur.RoleId " +
                    "WHERE u.UserName = @0 AND r.RoleName = @1", username, roleName)) > 0;
            }
        }

        public override string[] GetRolesForUser(string username) { throw new NotSupportedException(); }
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override bool RoleExists(string roleName) { throw new NotSupportedException(); }
        public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
        public override string[] GetAllRoles() { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
    }
}
