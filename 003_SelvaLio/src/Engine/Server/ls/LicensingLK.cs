using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System;

namespace SelvaLio.Engine.Server.ls
{
    /// <summary>
    /// Represents the collection of attributes
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [CollectionDataContractAttribute(Name="AttributeCollection", Namespace="urn:Ixsavan:DataTypes:AttributeCollection:v2", ItemName="Attribute")]
    public class AttributeCollection : System.Collections.Generic.List<SelvaLio.Engine.Server.ls.Attribute> {
    }

    /// <summary>
    /// Represents the attribute as the name-value pair
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContractAttribute(Name="Attribute", Namespace="urn:Ixsavan:DataTypes:Attribute:v2")]
    public class Attribute
    {
        [DataMemberAttribute()]
        public string Name { get; set; }

        [DataMemberAttribute()]
        public string Value { get; set; }
    }

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContractAttribute(Name="InstallationKey", Namespace="urn:Ixsavan:DataTypes:InstallationKey:v2")]
    public class InstallationKey : SelvaLio.Engine.Server.ls.DbObjectOfguid
    {
        [DataMemberAttribute()]
        public System.DateTime CreateDate { get; set; }

        [DataMemberAttribute()]
        public System.Nullable<System.Guid> LicenseId { get; set; }

        [DataMemberAttribute()]
        public System.Guid OwnerId { get; set; }

        [DataMemberAttribute()]
        public System.Guid ProductId { get; set; }

        [DataMemberAttribute()]
        public int ProductVersion { get; set; }
    }

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContractAttribute(Name="NamedDbObjectOfint", Namespace="http://schemas.datacontract.org/2004/07/Mega.LicensingContracts")]
    [KnownTypeAttribute(typeof(SelvaLio.Engine.Server.ls.LicenseStatus))]
    public class NamedDbObjectOfint : SelvaLio.Engine.Server.ls.DbObjectOfint
    {
        [DataMemberAttribute()]
        public string Name { get; set; }
    }

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DataContractAttribute(Name="LicenseStatus", Namespace="urn:Ixsavan:DataTypes:LicenseStatus:v3")]
    public class LicenseStatus : SelvaLio.Engine.Server.ls.NamedDbObjectOfint
    {
    }
}
