/*
 * Fluent builder that resolves an IEventInfo from the Unity container and then sets client or
 * server fields on it. Each setter checks which interface the resolved object implements and
 * silently does nothing for the other kind. Every setter returns the builder so calls chain, and
 * the finished Info is what Event's constructor consumes.
 */
using Unity;
using Unity.Resolution;

namespace DB.Info
{

    public class EventInfoBulder
    {

        public IEventInfo Info { get; private set; }

        public EventInfoBulder(
            EventType eventType,
            NodeType nodeType,
            string path = "",
            string roothPath = "")
        {
            var container = Ioc.DbContainer.Get();

            // ParameterOverride matches by constructor parameter name, so these strings must equal
            // the registered type's parameter names. ClientEventInfo and ServerEventInfo both use
            // eventType, nodeType, path and roothPath.
            Info = container.Resolve<IEventInfo>(
                new ResolverOverride[] {
                    new ParameterOverride("eventType",  eventType),
                    new ParameterOverride("nodeType",  nodeType),
                    new ParameterOverride("path",  path),
                    new ParameterOverride("roothPath",  roothPath),
                });


        }

        public EventInfoBulder SetSyncType(SyncType synctype)
        {
            if (Info is IClientEventInfo)
            {
                (Info as IClientEventInfo).SyncType = synctype;
            }
            return this;
        }
        public EventInfoBulder SetSyncStatus(SyncStatus syncStatus)
        {
            if (Info is IClientEventInfo)
            {
                (Info as IClientEventInfo).SyncStatus = syncStatus;
            }
            return this;
        }
        /// <summary>
        /// This overload shares the SetSyncStatus name but takes a SyncDirection and sets
        /// SyncDirection. Overload resolution picks it by the argument type.
        /// </summary>
        public EventInfoBulder SetSyncStatus(SyncDirection syncDirection)
        {
            if (Info is IClientEventInfo)
            {
                (Info as IClientEventInfo).SyncDirection = syncDirection;
            }
            return this;
        }

        /// <summary>
        /// A value set here becomes the string "True" or "False" once copied into an Event.
        /// </summary>
        public EventInfoBulder SetHighPrio(bool highPrio)
        {
            if (Info is IClientEventInfo)
            {
                (Info as IClientEventInfo).HighPriority = highPrio;
            }
            return this;
        }

        public EventInfoBulder SetWorkspaceName(string name)
        {
            if (Info is IServerEventInfo)
            {
                (Info as IServerEventInfo).WorkspaceName = name;
            }
            return this;
        }

        public EventInfoBulder SetLocationId(string locationId)
        {
            if (Info is IServerEventInfo)
            {
                (Info as IServerEventInfo).LocationId = locationId;
            }
            return this;
        }

        public EventInfoBulder SetCreationDstamp(string creationDstamp)
        {
            if (Info is IServerEventInfo)
            {
                (Info as IServerEventInfo).CreationDstamp = creationDstamp;
            }
            return this;
        }
    }
}
