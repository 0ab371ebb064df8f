/*
 * A factory delegate that builds and returns a Unity container.
 */
using System.Data.Entity;
using Unity;

namespace DB.Ioc
{
    public delegate IUnityContainer UnitySetup();
}
