using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel of a WCF contract on the application server at
    /// net.tcp://host:port/ followed by the contract's name. NetTcpBinding carries the session the
    /// contract requires, with security off. Each instance creates a new channel, and so a new
    /// server session.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(String host, String port)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
            // The factory serves this channel alone, so it goes when the channel is closed or aborted.
            ((ICommunicationObject)Channel).Closed += (sender, e) => factory.Abort();
        }

        /// <summary>
        /// Channel created for the contract T at the address given to the constructor.
        /// </summary>
        public T Channel { get; private set; }
    }
}
