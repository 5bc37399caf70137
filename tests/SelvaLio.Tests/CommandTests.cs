using System.Security.Cryptography.X509Certificates;
using SelvaLio.Engine.Server;

namespace SelvaLio.Tests;

/// <summary>
/// The one-shot switches of the service program (S1, S3, S4), run as a user runs them.
/// </summary>
[Collection("service")]
public class CommandTests
{
    [Fact]
    public void Cert_CreatesARootCertificateThatCanBeReadBack()
    {
        string file = Path.Combine(ServiceFixture.Bin, "rootCert.pfx");
        File.Delete(file);

        Assert.Equal(0, ServiceFixture.Run("-cert").ExitCode);

        using var certificate = X509CertificateLoader.LoadPkcs12FromFile(file, null);
        Assert.True(certificate.HasPrivateKey);
        Assert.Equal(certificate.Subject, certificate.Issuer);
    }

    [Fact]
    public void CheckPassword_AnswersByTheSavedPassword()
    {
        File.Delete(Path.Combine(ServiceFixture.Bin, "nppdb.db"));
        var none = ServiceFixture.Run("-checkpassword", "anything");
        Assert.Equal(0, none.ExitCode);
        Assert.Contains("No password set", none.Output);

        PolicySynchronizer.SavePasswordHash("s3cret");

        Assert.Equal((0, "Password OK."), Trimmed(ServiceFixture.Run("-checkpassword", "s3cret")));
        Assert.Equal((1, "Password INCORRECT."), Trimmed(ServiceFixture.Run("-checkpassword", "wrong")));
        Assert.Equal((1, "Password INCORRECT."), Trimmed(ServiceFixture.Run("-checkpassword-stdin")));
        File.Delete(Path.Combine(ServiceFixture.Bin, "nppdb.db"));
    }

    [Fact]
    public void UnlinkLicense_ReportsThatTheLicenceServerRefused()
    {
        var result = ServiceFixture.Run("-unlinklicense");

        Assert.Equal(0, result.ExitCode);
        Assert.Contains($"UnlinkLicense: Guid = {ServiceFixture.InstallationGuid}, Code = 1", result.Output);
        Assert.Contains("отвязка лицензии не выполнена", result.Output);
    }

    private static (int, string) Trimmed((int ExitCode, string Output) result) => (result.ExitCode, result.Output.Trim());
}
