/*
 * Builds one StructureMap container lazily from PayrollAdminRegistry and exposes it through the
 * static GetInstance. The registry maps each DAO and service interface to its implementation, and
 * dependencies are filled in by constructor injection. Only the connection provider is registered
 * as a singleton; every other registration keeps StructureMap's default transient lifecycle, so
 * each resolution gets new instances.
 */
using System;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.DAL;
using Payroll.LicenseService.API;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Service;
using PayrollAdminBIZ.DAL.API;
using PayrollAdminBIZ.DAL.Dao;
using StructureMap;

namespace PayrollAdminBIZ.IOC
{
    /// <summary>
    /// The container of the administration services; one connection provider serves them all.
    /// </summary>
    public static class Bootstrapper
    {
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe initialization, so concurrent first calls build
        /// only one container.
        /// </summary>
        private static readonly Lazy<Container> Container = new Lazy<Container>(() => new Container(new PayrollAdminRegistry()));

        /// <summary>
        /// The first call builds the container; an unregistered type or a failing constructor
        /// surfaces here as a StructureMap exception.
        /// </summary>
        public static T GetInstance<T>() => Container.Value.GetInstance<T>();
    }

    internal class PayrollAdminRegistry : Registry
    {
        public PayrollAdminRegistry()
        {
            // Singleton: every resolution in this container receives the same ConnectionProvider
            // instance.
            For<IConnectionProvider>().Singleton().Use<ConnectionProvider>();

            For<IUserDao>().Use<UserDao>();
            For<IRoleDao>().Use<RoleDao>();
            For<IPermissionDao>().Use<PermissionDao>();
            For<IRolePermissionDao>().Use<RolePermissionDao>();
            For<IUserRoleClientDao>().Use<UserRoleClientDao>();
            For<IUserOptionsDao>().Use<UserOptionsDao>();
            For<IClientDao>().Use<ClientDao>();
            For<IDbServerDao>().Use<DbServerDao>();
            For<IConfigDao>().Use<ConfigDao>();
            For<IVersionDao>().Use<VersionDao>();
            For<IDbTemplateDao>().Use<DbTemplateDao>();
            For<ICompanyDao>().Use<CompanyDao>();
            // These four entity types have no dedicated DAO interface, so they are registered and
            // requested as the generic IDao<T>.
            For<IDao<AdmDynAhv>>().Use<DynAhvDao>();
            For<IDao<AdmDynFak>>().Use<DynFakDao>();
            For<IDao<AdmVersData>>().Use<VersDataDao>();
            For<IDao<AdmVersichHist>>().Use<VersHistDao>();

            For<IUserService>().Use<UserService>();
            For<IPasswordService>().Use<PasswordService>();
            For<IAuthenticationService>().Use<AuthenticationService>();
            For<IUserContextService>().Use<UserContextService>();
            For<IRoleService>().Use<RoleService>();
            For<IPermissionService>().Use<PermissionService>();
            For<IRolePermissionService>().Use<RolePermissionService>();
            For<IUserRoleClientService>().Use<UserRoleClientService>();
            For<IUserOptionsService>().Use<UserOptionsService>();
            For<IConnectionService>().Use<ConnectionService>();
            For<IDbServerService>().Use<DbServerService>();
            For<IConfigService>().Use<ConfigService>();
            For<IVersionService>().Use<VersionService>();
            For<IDbTemplateService>().Use<DbTemplateService>();
            For<ITemplateUpdateService>().Use<TemplateUpdateService>();
            For<IDynAhvService>().Use<DynAhvService>();
            For<IDynFakService>().Use<DynFakService>();
            For<IVersDataService>().Use<VersDataService>();
            For<IVersHistService>().Use<VersHistService>();
            // DynFakService is mapped twice, for IDynFakService and IFakService; being transient,
            // each request gets its own instance.
            For<IFakService>().Use<DynFakService>();
            For<ILicenseManagerV2>().Use<LicenseManagerV2>();
            For<ICompanyService>().Use<CompanyService>();
            // Ctor<bool>("hardDelete").Is(false) supplies a primitive argument the container
            // cannot resolve itself; the name must match the constructor parameter exactly.
            For<IClientService>().Use<ClientService>().Ctor<bool>("hardDelete").Is(false);
        }
    }
}
