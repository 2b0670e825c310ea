// Stand-in for the security service: a console program that publishes the remote object
// "SecurityService.rem" on the IPC port "Daltelix". Its FinSSDeleteFile deletes the file it is
// given and notes the deletion in the audit folder's event file. It runs until it is killed.
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using ThermoFisher.Foundation.Auditing.FinSSClientLibrary;
using ThermoFisher.Foundation.Auditing.FinSSRemotableObject;

namespace SecurityService
{
    public class SecurityServiceObject : MarshalByRefObject, IFinssRemotableObject
    {
        public void FinSSDeleteFile(string path)
        {
            File.Delete(path);
            new SecurityCheck().LogSystemEvent("Security Service", "File deleted", path, String.Empty);
        }

        /// <summary>
        /// The singleton lives as long as the service.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    static class Program
    {
        static void Main()
        {
            ChannelServices.RegisterChannel(new IpcServerChannel("Daltelix"), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(SecurityServiceObject), "SecurityService.rem", WellKnownObjectMode.Singleton);
            Console.WriteLine("Security service listening on ipc://Daltelix/SecurityService.rem");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
