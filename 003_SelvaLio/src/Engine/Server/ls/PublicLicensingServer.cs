#pragma warning disable 1591

namespace SelvaLio.Engine.Server.ls
{
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", ConfigurationName="SelvaLio.Engine.Server.ls.PublicLicensingServer")]
    public interface PublicLicensingServer
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/Activate", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/ActivateResponse")]
        System.Threading.Tasks.Task<ActivateResponse> ActivateAsync(ActivateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckLicense", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckLicenseResponse")]
        System.Threading.Tasks.Task<CheckLicenseResponse> CheckLicenseAsync(CheckLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/LinkInstallationAndLicense", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/LinkInstallationAndLicenseResponse")]
        System.Threading.Tasks.Task<LinkInstallationAndLicenseResponse> LinkInstallationAndLicenseAsync(LinkInstallationAndLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/RemoveInstallationAndLicens" +
            "eLink", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/RemoveInstallationAndLicenseLinkResponse")]
        System.Threading.Tasks.Task<RemoveInstallationAndLicenseLinkResponse> RemoveInstallationAndLicenseLinkAsync(RemoveInstallationAndLicenseLinkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckInstallationKey", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckInstallationKeyResponse")]
        System.Threading.Tasks.Task<CheckInstallationKeyResponse> CheckInstallationKeyAsync(CheckInstallationKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByInstallationID", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByInstallationIDResp" +
            "onse")]
        System.Threading.Tasks.Task<GetLicenseByInstallationIDResponse> GetLicenseByInstallationIDAsync(GetLicenseByInstallationIDRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByActivationData" +
            "", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByActivationDataResponse")]
        System.Threading.Tasks.Task<GetLicenseByActivationDataResponse> GetLicenseByActivationDataAsync(GetLicenseByActivationDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CreateInstallationKey", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CreateInstallationKeyResponse")]
        System.Threading.Tasks.Task<CreateInstallationKeyResponse> CreateInstallationKeyAsync(CreateInstallationKeyRequest request);
    }
}

#pragma warning restore 1591
