/*
 * Holds one process-wide Unity container that other code reaches through Get, so one of the three
 * setup methods must run before any resolve. Init installs a container the caller built.
 * InitClientDependencies wires the SQLite client types, and InitServerDependencies wires the
 * PostgreSQL server types for a connection string. Both of these set SqlType here and on
 * BraberiaContextConfig, so the two agree on the backend. Each setup call replaces the container,
 * dropping earlier registrations. ServerEventRepository and ServerNodeRepository resolve
 * IDataOwnageUnitOfWork from it at call time.
 */
using System;
using DB.Context;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using DB.UnifOfWork;
using DB.Info;

namespace DB.Ioc
{
    public static class DbContainer
    {
        public enum SqlConfigurationType
        {
            Unknown,
            Postgesql,
            Sqlite
        }

        public static event UnitySetup customSetup = null;
        /// <summary>
        /// Stays Unknown until a client or server setup runs; Init does not change it.
        /// </summary>
        public static SqlConfigurationType SqlType { get; private set;  } = SqlConfigurationType.Unknown;

        private static object _syncroot = new object();
        /// <summary>
        /// Null until a setup method runs, and Get throws until then.
        /// </summary>
        private static IUnityContainer _container = null;

        public static void Init(Func<IUnityContainer> func)
        {
            _container = func();
        }

        public static void InitClientDependencies()
        {
            SqlType = SqlConfigurationType.Sqlite;
            BraberiaContextConfig.SqlType = Context.SqlConfigurationType.Sqlite;
            _container = new UnityContainer();
            // The listed types select the ClientEventInfo constructor taking EventType, NodeType,
            // string and string; Unity supplies those arguments when IEventInfo is resolved.
            _container.RegisterType<IEventInfo, ClientEventInfo>(
                new InjectionConstructor(typeof(EventType), typeof(NodeType), typeof(string), typeof(string)));
            _container.RegisterType<IDbInfo>();
            // Registered under the same type and default name as the line above, so resolving
            // IDbInfo yields SqliteInfo.
            _container.RegisterType<IDbInfo, SqliteInfo>();
            _container.RegisterType<IArchiveContext, ClientArchiveContext>();
            _container.RegisterType<IArchiveUnitOfWork, ClientArchiveUnitOfWork>();
        }

        public static void InitServerDependencies(string dbString)
        {
            SqlType = SqlConfigurationType.Postgesql;
            BraberiaContextConfig.SqlType = Context.SqlConfigurationType.Postgesql;
            _container = new UnityContainer();
            _container.RegisterType<IEventInfo, ServerEventInfo>();
            _container.RegisterType<PostgresInfo>(
                new InjectionConstructor(dbString));
            _container.RegisterType<IDbInfo, PostgresInfo>(
                new InjectionConstructor(dbString));
            // Resolve runs now, during registration, so every ServerArchiveContext receives this
            // one PostgresInfo built from dbString; this line must come after the IDbInfo
            // registration.
            _container.RegisterType<ServerArchiveContext>(new TransientLifetimeManager(), 
                        new InjectionConstructor(_container.Resolve<IDbInfo>()));
            _container.RegisterType<IArchiveContext, ServerArchiveContext>(new TransientLifetimeManager(),
                        new InjectionConstructor(_container.Resolve<IDbInfo>()));
            // Naming the type rather than an instance makes Unity resolve a fresh transient
            // ServerArchiveContext for each unit of work.
            _container.RegisterType<IArchiveUnitOfWork, ServerArchiveUnitOfWork>(new TransientLifetimeManager(),
                        new InjectionConstructor(typeof(ServerArchiveContext)));
            _container.RegisterType<ServerDataOwnageContext>(new TransientLifetimeManager(),
                        new InjectionConstructor(_container.Resolve<IDbInfo>()));
            _container.RegisterType<IDataOwnageContext, ServerDataOwnageContext>(new TransientLifetimeManager(), 
                        new InjectionConstructor(_container.Resolve<IDbInfo>()));
            // No constructor is specified, so Unity chooses the ServerDataOwnageUnitOfWork
            // constructor itself.
            _container.RegisterType<IDataOwnageUnitOfWork, ServerDataOwnageUnitOfWork>();
        }

        public static IUnityContainer Get()
        {
            // The lock creates nothing; it only re-checks for null before throwing
            // ArgumentNullException when no setup method has run.
            if (_container == null)
            {
                lock (_syncroot)
                {
                    if (_container == null)
                    {
                        throw new ArgumentNullException("_container", "Unity container not initialized");
                    }
                }
            }
            return _container;
        }
    }
}
