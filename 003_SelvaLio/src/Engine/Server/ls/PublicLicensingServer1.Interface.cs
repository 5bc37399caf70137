using Google.Protobuf;
using Grpc.Core;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Web;

namespace SelvaLio.Engine.Server.ls
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name = "PublicLicensingServer", Namespace = "urn:Ixsavan:PublicLicensingServer:v3", ConfigurationName = "SelvaLio.Engine.Server.ls.PublicLicensingServer1")]
    public interface PublicLicensingServer1
    {

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/Activate", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/ActivateResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.ActivateResponse1> ActivateAsync(SelvaLio.Engine.Server.ls.ActivateRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/CheckLicense", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/CheckLicenseResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CheckLicenseResponse1> CheckLicenseAsync(SelvaLio.Engine.Server.ls.CheckLicenseRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/LinkInstallationAndLicense", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/LinkInstallationAndLicenseR" +
            "esponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.LinkInstallationAndLicenseResponse1> LinkInstallationAndLicenseAsync(SelvaLio.Engine.Server.ls.LinkInstallationAndLicenseRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/RemoveInstallationAndLice" +
            "nseLink", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/RemoveInstallationAndLicenseL" +
            "inkResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.RemoveInstallationAndLicenseLinkResponse1> RemoveInstallationAndLicenseLinkAsync(SelvaLio.Engine.Server.ls.RemoveInstallationAndLicenseLinkRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/CheckInstallationKey", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/CheckInstallationKeyRespo" +
            "nse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CheckInstallationKeyResponse1> CheckInstallationKeyAsync(SelvaLio.Engine.Server.ls.CheckInstallationKeyRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/GetLicenseByInstallationID" +
            "", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/GetLicenseByInstallationIDResp" +
            "onse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.GetLicenseByInstallationIDResponse1> GetLicenseByInstallationIDAsync(SelvaLio.Engine.Server.ls.GetLicenseByInstallationIDRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/GetLicenseByActivationData" +
            "", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/GetLicenseByActivationDataResp" +
            "onse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.GetLicenseByActivationDataResponse1> GetLicenseByActivationDataAsync(SelvaLio.Engine.Server.ls.GetLicenseByActivationDataRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/CreateInstallationKey", ReplyAction = "urn:Ixsavan:PublicLicensingServer:v3/PublicLicensingServer/CreateInstallationKeyRes" +
            "ponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CreateInstallationKeyResponse1> CreateInstallationKeyAsync(SelvaLio.Engine.Server.ls.CreateInstallationKeyRequest1 request);
    }
}
