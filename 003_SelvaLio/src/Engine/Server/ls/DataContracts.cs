namespace SelvaLio.Engine.Server.ls
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestResult", Namespace="urn:Ixsavan:DataTypes:RequestResult:v2")]
    public class RequestResult : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Code
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message
        {
            get;
            set;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DbObjectOfguid", Namespace="http://schemas.datacontract.org/2004/07/Mega.LicensingContracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(InstallationKey))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(License))]
    public class DbObjectOfguid : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> Id
        {
            get;
            set;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="License", Namespace="urn:Ixsavan:DataTypes:License:v2")]
    public class License : DbObjectOfguid
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ActivateDate
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public AttributeCollection Attributes
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreateDate
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Default
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> OwnerId
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ProductId
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductVersion
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Revoked
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerId
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartDate
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Ttl
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> VisibleNumber
        {
            get;
            set;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DbObjectOfint", Namespace="http://schemas.datacontract.org/2004/07/Mega.LicensingContracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NamedDbObjectOfint))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicenseStatus))]
    public class DbObjectOfint : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Id
        {
            get;
            set;
        }
    }
}
