/*
 * Keeps in-process service objects keyed by their contract type. It can also publish them as HTTP
 * endpoints and create client channels to those same addresses. Each address is the
 * ServicesAddress app setting followed by the contract's type name.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.ServiceModel;

namespace SECommon.Services
{
    public static class ServicesHost
    {
        private static readonly ConcurrentDictionary<Type, object> Services = new ConcurrentDictionary<Type, object>();

        private static readonly ConcurrentBag<ServiceHost> Hosts = new ConcurrentBag<ServiceHost>();

        public static void HostService<T>(T service, bool openEndpoint)
        {
            // Hosting the same contract type again replaces the stored object.
            Services[typeof(T)] = service;

            if (!openEndpoint || !typeof(T).IsDefined(typeof(ServiceContractAttribute), false))
                return;

            // WCF requires a service passed as an instance to be marked
            // InstanceContextMode.Single, as the hosted service classes here are.
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(T), new BasicHttpBinding(), GetAddress<T>());
            host.Open();
            Hosts.Add(host);
        }

        public static T GetServiceObject<T>()
        {
            // Throws KeyNotFoundException if this exact type argument was never hosted.
            return (T)Services[typeof(T)];
        }

        public static ChannelFactory<T> CreateChannelFactory<T>()
        {
            return new ChannelFactory<T>(new BasicHttpBinding(), new EndpointAddress(GetAddress<T>()));
        }

        public static void UseService<T>(Action<T> action)
        {
            using var factory = CreateChannelFactory<T>();
            var channel = factory.CreateChannel();

            // If action throws, the channel is not closed; only the factory is disposed by the
            // using.
            action(channel);
            ((IClientChannel)channel).Close();
        }

        private static string GetAddress<T>()
        {
            return ConfigurationManager.AppSettings["ServicesAddress"] + typeof(T).Name;
        }
    }
}
