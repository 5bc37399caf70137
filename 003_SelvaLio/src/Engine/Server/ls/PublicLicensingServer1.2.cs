#pragma warning disable 1591

namespace SelvaLio.Engine.Server.ls {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Name="PublicLicensingServer", Namespace="urn:Ixsavan:PublicLicensingServer:v2", ConfigurationName="SelvaLio.Engine.Server.ls.PublicLicensingServer1")]
    public interface PublicLicensingServer1 {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/Activate", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/ActivateResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.ActivateResponse1> ActivateAsync(SelvaLio.Engine.Server.ls.ActivateRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckLicense", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckLicenseResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CheckLicenseResponse1> CheckLicenseAsync(SelvaLio.Engine.Server.ls.CheckLicenseRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/LinkInstallationAndLicense", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/LinkInstallationAndLicenseRespons" +
            "e")]
        System.Threading.Tasks.Task<RequestResult> LinkInstallationAndLicenseAsync(System.Guid installationId, System.Guid licenseId);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/RemoveInstallationAndLicenseLin" +
            "k", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/RemoveInstallationAndLicenseLink" +
            "Response")]
        System.Threading.Tasks.Task<RequestResult> RemoveInstallationAndLicenseLinkAsync(System.Guid installationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckInstallationKey", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CheckInstallationKeyResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CheckInstallationKeyResponse1> CheckInstallationKeyAsync(SelvaLio.Engine.Server.ls.CheckInstallationKeyRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByInstallationID", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByInstallationIDRes" +
            "ponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.GetLicenseByInstallationIDResponse1> GetLicenseByInstallationIDAsync(SelvaLio.Engine.Server.ls.GetLicenseByInstallationIDRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByActivationData", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/GetLicenseByActivationDataRe" +
            "sponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.GetLicenseByActivationDataResponse1> GetLicenseByActivationDataAsync(SelvaLio.Engine.Server.ls.GetLicenseByActivationDataRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CreateInstallationKey", ReplyAction="urn:Ixsavan:PublicLicensingServer:v2/PublicLicensingServer/CreateInstallationKeyResponse")]
        System.Threading.Tasks.Task<SelvaLio.Engine.Server.ls.CreateInstallationKeyResponse1> CreateInstallationKeyAsync(SelvaLio.Engine.Server.ls.CreateInstallationKeyRequest1 request);
    }
}

#pragma warning restore 1591
