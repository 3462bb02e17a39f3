/*
 * Assignments of a user to a role on a client. For a given client, role or user, Get pairs up the
 * other two and GetBy returns the raw assignment rows. DeleteBy removes the rows of one user or
 * one client.
 */
using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IUserRoleClientService : IModelService<IUserRoleClient>
    {
        List<KeyValuePair<IUser, IRole>> Get(IClient client);
        List<KeyValuePair<IUser, IClient>> Get(IRole role);
        List<KeyValuePair<IClient, IRole>> Get(IUser user);
        List<IUserRoleClient> GetBy(IClient client);
        List<IUserRoleClient> GetBy(IRole role);
        List<IUserRoleClient> GetBy(IUser user);
        void DeleteBy(IUser user);
        void DeleteBy(IClient client);
    }
}
