using Google.Protobuf;
using Grpc.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Web;

namespace SelvaLio.Engine.Server.ls
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class PublicLicensingServer1Client : System.ServiceModel.ClientBase<SelvaLio.Engine.Server.ls.PublicLicensingServer1>, SelvaLio.Engine.Server.ls.PublicLicensingServer1
    {

        public PublicLicensingServer1Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.ActivateResponse1> ActivateAsync(SelvaLio.Engine.Server.ls.ActivateRequest1 request)
        {
            return base.Channel.ActivateAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CheckLicenseResponse1> CheckLicenseAsync(SelvaLio.Engine.Server.ls.CheckLicenseRequest1 request)
        {
            return base.Channel.CheckLicenseAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.LinkInstallationAndLicenseResponse1> LinkInstallationAndLicenseAsync(SelvaLio.Engine.Server.ls.LinkInstallationAndLicenseRequest1 request)
        {
            return base.Channel.LinkInstallationAndLicenseAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.RemoveInstallationAndLicenseLinkResponse1> RemoveInstallationAndLicenseLinkAsync(SelvaLio.Engine.Server.ls.RemoveInstallationAndLicenseLinkRequest1 request)
        {
            return base.Channel.RemoveInstallationAndLicenseLinkAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CheckInstallationKeyResponse1> CheckInstallationKeyAsync(SelvaLio.Engine.Server.ls.CheckInstallationKeyRequest1 request)
        {
            return base.Channel.CheckInstallationKeyAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.GetLicenseByInstallationIDResponse1> GetLicenseByInstallationIDAsync(SelvaLio.Engine.Server.ls.GetLicenseByInstallationIDRequest1 request)
        {
            return base.Channel.GetLicenseByInstallationIDAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.GetLicenseByActivationDataResponse1> GetLicenseByActivationDataAsync(SelvaLio.Engine.Server.ls.GetLicenseByActivationDataRequest1 request)
        {
            return base.Channel.GetLicenseByActivationDataAsync(request);
        }

        public System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CreateInstallationKeyResponse1> CreateInstallationKeyAsync(SelvaLio.Engine.Server.ls.CreateInstallationKeyRequest1 request)
        {
            return base.Channel.CreateInstallationKeyAsync(request);
        }

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
    }
}
