namespace SelvaLio.Engine.Server.ls {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestResult", Namespace="urn:Ixsavan:DataTypes:RequestResult:v2")]
    public partial class RequestResult {

        private int CodeField;

        private string MessageField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Code {
            get {
                return this.CodeField;
            }
            set {
                this.CodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DbObjectOfguid", Namespace="http://schemas.datacontract.org/2004/07/Mega.LicensingContracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(InstallationKey))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(License))]
    public partial class DbObjectOfguid {
        
        private System.Nullable<System.Guid> IdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="License", Namespace="urn:Ixsavan:DataTypes:License:v2")]
    public partial class License : SelvaLio.Engine.Server.ls.DbObjectOfguid {
        
        private System.Nullable<System.DateTime> ActivateDateField;
        
        private SelvaLio.Engine.Server.ls.AttributeCollection AttributesField;
        
        private System.DateTime CreateDateField;
        
        private bool DefaultField;
        
        private System.Nullable<System.Guid> OwnerIdField;
        
        private System.Guid ProductIdField;
        
        private int ProductVersionField;
        
        private bool RevokedField;
        
        private System.Guid ServerIdField;
        
        private System.Nullable<System.DateTime> StartDateField;
        
        private int TtlField;
        
        private System.Nullable<int> VisibleNumberField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ActivateDate {
            get {
                return this.ActivateDateField;
            }
            set {
                this.ActivateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SelvaLio.Engine.Server.ls.AttributeCollection Attributes {
            get {
                return this.AttributesField;
            }
            set {
                this.AttributesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreateDate {
            get {
                return this.CreateDateField;
            }
            set {
                this.CreateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Default {
            get {
                return this.DefaultField;
            }
            set {
                this.DefaultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> OwnerId {
            get {
                return this.OwnerIdField;
            }
            set {
                this.OwnerIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ProductId {
            get {
                return this.ProductIdField;
            }
            set {
                this.ProductIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductVersion {
            get {
                return this.ProductVersionField;
            }
            set {
                this.ProductVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Revoked {
            get {
                return this.RevokedField;
            }
            set {
                this.RevokedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerId {
            get {
                return this.ServerIdField;
            }
            set {
                this.ServerIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.StartDateField;
            }
            set {
                this.StartDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Ttl {
            get {
                return this.TtlField;
            }
            set {
                this.TtlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> VisibleNumber {
            get {
                return this.VisibleNumberField;
            }
            set {
                this.VisibleNumberField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DbObjectOfint", Namespace="http://schemas.datacontract.org/2004/07/Mega.LicensingContracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NamedDbObjectOfint))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicenseStatus))]
    public partial class DbObjectOfint {
        
        private System.Nullable<int> IdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckLicense", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class CheckLicenseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid licenseId;
        
        public CheckLicenseRequest() {
        }
        
        public CheckLicenseRequest(System.Guid licenseId) {
            this.licenseId = licenseId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckLicenseResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class CheckLicenseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public SelvaLio.Engine.Server.ls.RequestResult CheckLicenseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public SelvaLio.Engine.Server.ls.LicenseStatus status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=2)]
        public System.Nullable<int> restWorkDays;
        
        public CheckLicenseResponse() {
        }
        
        public CheckLicenseResponse(SelvaLio.Engine.Server.ls.RequestResult CheckLicenseResult, SelvaLio.Engine.Server.ls.LicenseStatus status, System.Nullable<int> restWorkDays) {
            this.CheckLicenseResult = CheckLicenseResult;
            this.status = status;
            this.restWorkDays = restWorkDays;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByInstallationID", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class GetLicenseByInstallationIDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public System.Guid installationID;
        
        public GetLicenseByInstallationIDRequest() {
        }
        
        public GetLicenseByInstallationIDRequest(System.Guid installationID) {
            this.installationID = installationID;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseByInstallationIDResponse", WrapperNamespace="urn:Ixsavan:PublicLicensingServer:v3", IsWrapped=true)]
    public partial class GetLicenseByInstallationIDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=0)]
        public SelvaLio.Engine.Server.ls.RequestResult GetLicenseByInstallationIDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:Ixsavan:PublicLicensingServer:v3", Order=1)]
        public SelvaLio.Engine.Server.ls.License license;
        
        public GetLicenseByInstallationIDResponse() {
        }
        
        public GetLicenseByInstallationIDResponse(SelvaLio.Engine.Server.ls.RequestResult GetLicenseByInstallationIDResult, SelvaLio.Engine.Server.ls.License license) {
            this.GetLicenseByInstallationIDResult = GetLicenseByInstallationIDResult;
            this.license = license;
        }
    }
}
