using Google.Protobuf;
using Grpc.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web;

namespace SelvaLio.Engine.Server.ls
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseByActivationDataResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v3", IsWrapped = true)]
    public class GetLicenseByActivationDataResponse1
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 0)]
        public SelvaLio.Engine.Server.ls.RequestResult GetLicenseByActivationDataResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 1)]
        public SelvaLio.Engine.Server.ls.License license;

        public GetLicenseByActivationDataResponse1()
        {
        }

        public GetLicenseByActivationDataResponse1(SelvaLio.Engine.Server.ls.RequestResult GetLicenseByActivationDataResult, SelvaLio.Engine.Server.ls.License license)
        {
            this.GetLicenseByActivationDataResult = GetLicenseByActivationDataResult;
            this.license = license;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateInstallationKey", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v3", IsWrapped = true)]
    public class CreateInstallationKeyRequest1
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 0)]
        public System.Guid ownerId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 1)]
        public System.Guid productId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 2)]
        public int version;

        public CreateInstallationKeyRequest1()
        {
        }

        public CreateInstallationKeyRequest1(System.Guid ownerId, System.Guid productId, int version)
        {
            this.ownerId = ownerId;
            this.productId = productId;
            this.version = version;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateInstallationKeyResponse", WrapperNamespace = "urn:Ixsavan:PublicLicensingServer:v3", IsWrapped = true)]
    public class CreateInstallationKeyResponse1
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 0)]
        public SelvaLio.Engine.Server.ls.RequestResult CreateInstallationKeyResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "urn:Ixsavan:PublicLicensingServer:v3", Order = 1)]
        public SelvaLio.Engine.Server.ls.InstallationKey installationKey;

        public CreateInstallationKeyResponse1()
        {
        }

        public CreateInstallationKeyResponse1(SelvaLio.Engine.Server.ls.RequestResult CreateInstallationKeyResult, SelvaLio.Engine.Server.ls.InstallationKey installationKey)
        {
            this.CreateInstallationKeyResult = CreateInstallationKeyResult;
            this.installationKey = installationKey;
        }
    }
}
