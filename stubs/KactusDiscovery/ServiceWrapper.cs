// Working replacement of the Kactus discovery library: only the ServiceWrapper<T> that
// KNmDnpcn calls. It opens a WCF channel of contract T over net.tcp (no security) to the
// application server at host valueA and port valueB; the service is the contract's name
// without its leading I (IKNmDnpcnWCF gives KNmDnpcnWCF).
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            string servicio = typeof(T).Name.Substring(1);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + servicio);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), direccion).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
