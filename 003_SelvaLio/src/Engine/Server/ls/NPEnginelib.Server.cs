using System.CodeDom.Compiler;

namespace SelvaLio.Engine.Server.ls {
	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "Activate", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class ActivateRequest1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public string type;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public SelvaLio.Engine.Server.ls.AttributeCollection attributes;
		
		public ActivateRequest1() {
		}
		
		public ActivateRequest1(string type, SelvaLio.Engine.Server.ls.AttributeCollection attributes) {
			this.type = type;
			this.attributes = attributes;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class ActivateResponse1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public SelvaLio.Engine.Server.ls.RequestResult ActivateResult;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public SelvaLio.Engine.Server.ls.License license;
		
		public ActivateResponse1() {
		}
		
		public ActivateResponse1(SelvaLio.Engine.Server.ls.RequestResult ActivateResult, SelvaLio.Engine.Server.ls.License license) {
			this.ActivateResult = ActivateResult;
			this.license = license;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "CheckLicense", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class CheckLicenseRequest1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public System.Guid licenseId;
		
		public CheckLicenseRequest1() {
		}
		
		public CheckLicenseRequest1(System.Guid licenseId) {
			this.licenseId = licenseId;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "CheckLicenseResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class CheckLicenseResponse1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public SelvaLio.Engine.Server.ls.RequestResult CheckLicenseResult;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public bool isValid;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 2)]
		public System.Nullable<System.DateTime> expireDate;
		
		public CheckLicenseResponse1() {
		}
		
		public CheckLicenseResponse1(SelvaLio.Engine.Server.ls.RequestResult CheckLicenseResult, bool isValid, System.Nullable<System.DateTime> expireDate) {
			this.CheckLicenseResult = CheckLicenseResult;
			this.isValid = isValid;
			this.expireDate = expireDate;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "CheckInstallationKey", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class CheckInstallationKeyRequest1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public System.Guid installationId;
		
		public CheckInstallationKeyRequest1() {
		}
		
		public CheckInstallationKeyRequest1(System.Guid installationId) {
			this.installationId = installationId;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "CheckInstallationKeyResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class CheckInstallationKeyResponse1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public SelvaLio.Engine.Server.ls.RequestResult CheckInstallationKeyResult;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public int isValid;
		
		public CheckInstallationKeyResponse1() {
		}
		
		public CheckInstallationKeyResponse1(SelvaLio.Engine.Server.ls.RequestResult CheckInstallationKeyResult, int isValid) {
			this.CheckInstallationKeyResult = CheckInstallationKeyResult;
			this.isValid = isValid;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseByInstallationID", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class GetLicenseByInstallationIDRequest1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public System.Guid installationID;
		
		public GetLicenseByInstallationIDRequest1() {
		}
		
		public GetLicenseByInstallationIDRequest1(System.Guid installationID) {
			this.installationID = installationID;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseByInstallationIDResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class GetLicenseByInstallationIDResponse1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public SelvaLio.Engine.Server.ls.RequestResult GetLicenseByInstallationIDResult;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public SelvaLio.Engine.Server.ls.License license;
		
		public GetLicenseByInstallationIDResponse1() {
		}
		
		public GetLicenseByInstallationIDResponse1(SelvaLio.Engine.Server.ls.RequestResult GetLicenseByInstallationIDResult, SelvaLio.Engine.Server.ls.License license) {
			this.GetLicenseByInstallationIDResult = GetLicenseByInstallationIDResult;
			this.license = license;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseByActivationData", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class GetLicenseByActivationDataRequest1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public string licenseType;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public SelvaLio.Engine.Server.ls.AttributeCollection attributes;
		
		public GetLicenseByActivationDataRequest1() {
		}
		
		public GetLicenseByActivationDataRequest1(string licenseType, SelvaLio.Engine.Server.ls.AttributeCollection attributes) {
			this.licenseType = licenseType;
			this.attributes = attributes;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseByActivationDataResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class GetLicenseByActivationDataResponse1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public SelvaLio.Engine.Server.ls.RequestResult GetLicenseByActivationDataResult;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public SelvaLio.Engine.Server.ls.License license;
		
		public GetLicenseByActivationDataResponse1() {
		}
		
		public GetLicenseByActivationDataResponse1(SelvaLio.Engine.Server.ls.RequestResult GetLicenseByActivationDataResult, SelvaLio.Engine.Server.ls.License license) {
			this.GetLicenseByActivationDataResult = GetLicenseByActivationDataResult;
			this.license = license;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "CreateInstallationKey", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class CreateInstallationKeyRequest1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public System.Guid ownerId;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public System.Guid productId;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 2)]
		public int version;
		
		public CreateInstallationKeyRequest1() {
		}
		
		public CreateInstallationKeyRequest1(System.Guid ownerId, System.Guid productId, int version) {
			this.ownerId = ownerId;
			this.productId = productId;
			this.version = version;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "CreateInstallationKeyResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v2", IsWrapped = true)]
	public class CreateInstallationKeyResponse1 {
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 0)]
		public SelvaLio.Engine.Server.ls.RequestResult CreateInstallationKeyResult;
		
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v2", Order = 1)]
		public SelvaLio.Engine.Server.ls.InstallationKey installationKey;
		
		public CreateInstallationKeyResponse1() {
		}
		
		public CreateInstallationKeyResponse1(SelvaLio.Engine.Server.ls.RequestResult CreateInstallationKeyResult, SelvaLio.Engine.Server.ls.InstallationKey installationKey) {
			this.CreateInstallationKeyResult = CreateInstallationKeyResult;
			this.installationKey = installationKey;
		}
	}
}
