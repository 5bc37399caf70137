namespace SelvaLio.Engine.Server.ls {
    using System;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Activate", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class ActivateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public string type;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public AttributeCollection attributes;
        
        public ActivateRequest() {
        }
        
        public ActivateRequest(string type, AttributeCollection attributes) {
            this.type = type;
            this.attributes = attributes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class ActivateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult ActivateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public License license;
        
        public ActivateResponse() {
        }
        
        public ActivateResponse(RequestResult ActivateResult, License license) {
            this.ActivateResult = ActivateResult;
            this.license = license;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckLicense", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class CheckLicenseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public System.Guid licenseId;
        
        public CheckLicenseRequest() {
        }
        
        public CheckLicenseRequest(System.Guid licenseId) {
            this.licenseId = licenseId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckLicenseResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class CheckLicenseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult CheckLicenseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public int l_license;
        
        public CheckLicenseResponse() {
        }
        
        public CheckLicenseResponse(RequestResult CheckLicenseResult, int l_license) {
            this.CheckLicenseResult = CheckLicenseResult;
            this.l_license = l_license;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LinkInstallationAndLicense", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class LinkInstallationAndLicenseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public System.Guid installationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public System.Guid licenseId;
        
        public LinkInstallationAndLicenseRequest() {
        }
        
        public LinkInstallationAndLicenseRequest(System.Guid installationId, System.Guid licenseId) {
            this.installationId = installationId;
            this.licenseId = licenseId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LinkInstallationAndLicenseResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class LinkInstallationAndLicenseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult LinkInstallationAndLicenseResult;
        
        public LinkInstallationAndLicenseResponse() {
        }
        
        public LinkInstallationAndLicenseResponse(RequestResult LinkInstallationAndLicenseResult) {
            this.LinkInstallationAndLicenseResult = LinkInstallationAndLicenseResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveInstallationAndLicenseLink", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class RemoveInstallationAndLicenseLinkRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public System.Guid installationId;
        
        public RemoveInstallationAndLicenseLinkRequest() {
        }
        
        public RemoveInstallationAndLicenseLinkRequest(System.Guid installationId) {
            this.installationId = installationId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveInstallationAndLicenseLinkResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class RemoveInstallationAndLicenseLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult RemoveInstallationAndLicenseLinkResult;
        
        public RemoveInstallationAndLicenseLinkResponse() {
        }
        
        public RemoveInstallationAndLicenseLinkResponse(RequestResult RemoveInstallationAndLicenseLinkResult) {
            this.RemoveInstallationAndLicenseLinkResult = RemoveInstallationAndLicenseLinkResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInstallationKey", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class CheckInstallationKeyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public System.Guid installationId;
        
        public CheckInstallationKeyRequest() {
        }
        
        public CheckInstallationKeyRequest(System.Guid installationId) {
            this.installationId = installationId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInstallationKeyResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class CheckInstallationKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult CheckInstallationKeyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public int isValid;
        
        public CheckInstallationKeyResponse() {
        }
        
        public CheckInstallationKeyResponse(RequestResult CheckInstallationKeyResult, int isValid) {
            this.CheckInstallationKeyResult = CheckInstallationKeyResult;
            this.isValid = isValid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByActivationData", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class GetLicenseByActivationDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public string licenseType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public AttributeCollection attributes;
        
        public GetLicenseByActivationDataRequest() {
        }
        
        public GetLicenseByActivationDataRequest(string licenseType, AttributeCollection attributes) {
            this.licenseType = licenseType;
            this.attributes = attributes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByActivationDataResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class GetLicenseByActivationDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult GetLicenseByActivationDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public License license;
        
        public GetLicenseByActivationDataResponse() {
        }
        
        public GetLicenseByActivationDataResponse(RequestResult GetLicenseByActivationDataResult, License license) {
            this.GetLicenseByActivationDataResult = GetLicenseByActivationDataResult;
            this.license = license;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateInstallationKey", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class CreateInstallationKeyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public System.Guid ownerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public System.Guid productId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=2)]
        public int version;
        
        public CreateInstallationKeyRequest() {
        }
        
        public CreateInstallationKeyRequest(System.Guid ownerId, System.Guid productId, int version) {
            this.ownerId = ownerId;
            this.productId = productId;
            this.version = version;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateInstallationKeyResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v2", IsWrapped=true)]
    public partial class CreateInstallationKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=0)]
        public RequestResult CreateInstallationKeyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v2", Order=1)]
        public InstallationKey installationKey;
        
        public CreateInstallationKeyResponse() {
        }
        
        public CreateInstallationKeyResponse(RequestResult CreateInstallationKeyResult, InstallationKey installationKey) {
            this.CreateInstallationKeyResult = CreateInstallationKeyResult;
            this.installationKey = installationKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Activate", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class ActivateRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public string type;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public AttributeCollection attributes;
        
        public ActivateRequest1() {
        }
        
        public ActivateRequest1(string type, AttributeCollection attributes) {
            this.type = type;
            this.attributes = attributes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class ActivateResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public RequestResult ActivateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public License license;
        
        public ActivateResponse1() {
        }
        
        public ActivateResponse1(RequestResult ActivateResult, License license) {
            this.ActivateResult = ActivateResult;
            this.license = license;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckLicense", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class CheckLicenseRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid licenseId;
        
        public CheckLicenseRequest1() {
        }
        
        public CheckLicenseRequest1(System.Guid licenseId) {
            this.licenseId = licenseId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckLicenseResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class CheckLicenseResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public RequestResult CheckLicenseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public LicenseStatus status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=2)]
        public System.Nullable<int> restWorkDays;

        public CheckLicenseResponse1() {
        }
        
        public CheckLicenseResponse1(RequestResult CheckLicenseResult, LicenseStatus status, System.Nullable<int> restWorkDays) {
            this.CheckLicenseResult = CheckLicenseResult;
            this.status = status;
            this.restWorkDays = restWorkDays;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LinkInstallationAndLicense", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class LinkInstallationAndLicenseRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid installationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public System.Guid licenseId;
        
        public LinkInstallationAndLicenseRequest1() {
        }
        
        public LinkInstallationAndLicenseRequest1(System.Guid installationId, System.Guid licenseId) {
            this.installationId = installationId;
            this.licenseId = licenseId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LinkInstallationAndLicenseResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class LinkInstallationAndLicenseResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public RequestResult LinkInstallationAndLicenseResult;
        
        public LinkInstallationAndLicenseResponse1() {
        }
        
        public LinkInstallationAndLicenseResponse1(RequestResult LinkInstallationAndLicenseResult) {
            this.LinkInstallationAndLicenseResult = LinkInstallationAndLicenseResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveInstallationAndLicenseLink", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class RemoveInstallationAndLicenseLinkRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid installationId;
        
        public RemoveInstallationAndLicenseLinkRequest1() {
        }
        
        public RemoveInstallationAndLicenseLinkRequest1(System.Guid installationId) {
            this.installationId = installationId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveInstallationAndLicenseLinkResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class RemoveInstallationAndLicenseLinkResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public RequestResult RemoveInstallationAndLicenseLinkResult;
        
        public RemoveInstallationAndLicenseLinkResponse1() {
        }
        
        public RemoveInstallationAndLicenseLinkResponse1(RequestResult RemoveInstallationAndLicenseLinkResult) {
            this.RemoveInstallationAndLicenseLinkResult = RemoveInstallationAndLicenseLinkResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInstallationKey", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class CheckInstallationKeyRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid installationId;
        
        public CheckInstallationKeyRequest1() {
        }
        
        public CheckInstallationKeyRequest1(System.Guid installationId) {
            this.installationId = installationId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInstallationKeyResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class CheckInstallationKeyResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public RequestResult CheckInstallationKeyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public int isValid;
        
        public CheckInstallationKeyResponse1() {
        }
        
        public CheckInstallationKeyResponse1(RequestResult CheckInstallationKeyResult, int isValid) {
            this.CheckInstallationKeyResult = CheckInstallationKeyResult;
            this.isValid = isValid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByInstallationID", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class GetLicenseByInstallationIDRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid installationID;
        
        public GetLicenseByInstallationIDRequest1() {
        }
        
        public GetLicenseByInstallationIDRequest1(System.Guid installationID) {
            this.installationID = installationID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByInstallationIDResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class GetLicenseByInstallationIDResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public RequestResult GetLicenseByInstallationIDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public License license;
        
        public GetLicenseByInstallationIDResponse1() {
        }
        
        public GetLicenseByInstallationIDResponse1(RequestResult GetLicenseByInstallationIDResult, License license) {
            this.GetLicenseByInstallationIDResult = GetLicenseByInstallationIDResult;
            this.license = license;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByActivationData", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class GetLicenseByActivationDataRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public string licenseType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public AttributeCollection attributes;
        
        public GetLicenseByActivationDataRequest1() {
        }
        
        public GetLicenseByActivationDataRequest1(string licenseType, AttributeCollection attributes) {
            this.licenseType = licenseType;
            this.attributes = attributes;
        }
    }
}
