/*
 * Runs the service's one-shot switches through ServiceFixture.Run, or under the script utility
 * where the program reads from a terminal, and checks exit codes, output and the files left
 * behind. The tests share the fixture's build folder, so each deletes the files it makes or
 * depends on. These are the certificate before -cert and nppdb.db before and after the password
 * checks.
 */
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
        // Deleted first, so the assertions read the certificate this run makes and not an older
        // one.
        string file = Path.Combine(ServiceFixture.Bin, "rootCert.pfx");
        File.Delete(file);

        Assert.Equal(0, ServiceFixture.Run("-cert").ExitCode);

        using var certificate = X509CertificateLoader.LoadPkcs12FromFile(file, null);
        Assert.True(certificate.HasPrivateKey);
        // Subject equal to issuer means the certificate is self-signed, as a root is.
        Assert.Equal(certificate.Subject, certificate.Issuer);
    }

    [Fact]
    public void CheckPassword_AnswersByTheSavedPassword()
    {
        // Without the database, the check exits 0 and reports that no password is set.
        File.Delete(Path.Combine(ServiceFixture.Bin, "nppdb.db"));
        var none = ServiceFixture.Run("-checkpassword", "anything");
        Assert.Equal(0, none.ExitCode);
        Assert.Contains("No password set", none.Output);

        // Saved from the test process, so the separately started program has to read the same
        // store to answer below.
        PolicySynchronizer.SavePasswordHash("s3cret");

        // A right password exits 0 and a wrong one 1; Trimmed drops surrounding whitespace so the
        // whole output can be compared.
        Assert.Equal((0, "Password OK."), Trimmed(ServiceFixture.Run("-checkpassword", "s3cret")));
        Assert.Equal((1, "Password INCORRECT."), Trimmed(ServiceFixture.Run("-checkpassword", "wrong")));
        // With nothing typed on standard input, the answer is incorrect.
        Assert.Equal((1, "Password INCORRECT."), Trimmed(ServiceFixture.Run("-checkpassword-stdin")));
        // The first try is wrong and the second right; each line is typed only after one more
        // prompt has appeared.
        var cli = InTerminal("-checkpassword-cli", "Введите пароль", "guess\r", "s3cret\r");
        Assert.Equal(0, cli.ExitCode);
        Assert.Contains("Неверный пароль, попробуйте ещё раз.", cli.Output);
        // Typing is echoed as asterisks, and only the six-letter s3cret makes six in a row, while
        // the password itself never appears.
        Assert.Contains("******", cli.Output);
        Assert.DoesNotContain("s3cret", cli.Output);
        // Removed so later tests start with no password again.
        File.Delete(Path.Combine(ServiceFixture.Bin, "nppdb.db"));
    }

    [Fact]
    public void UnlinkLicense_ReportsThatTheLicenceServerRefused()
    {
        var result = ServiceFixture.Run("-unlinklicense");

        Assert.Equal(0, result.ExitCode);
        // The licence server refuses, and the program reports the fixture's installation GUID with
        // code 1 yet still exits 0.
        Assert.Contains($"UnlinkLicense: Guid = {ServiceFixture.InstallationGuid}, Code = 1", result.Output);
        Assert.Contains("отвязка лицензии не выполнена", result.Output);
    }

    /// <summary>
    /// The program run in a terminal (script gives it one), typing each line at its next prompt.
    /// </summary>
    private static (int ExitCode, string Output) InTerminal(string command, string prompt, params string[] typed)
    {
        // script -q -e -c runs the command in a new pseudo-terminal, writes its typescript to
        // /dev/null and passes the child's exit code on.
        var start = new System.Diagnostics.ProcessStartInfo("script") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = ServiceFixture.Bin };
        foreach (string arg in new[] { "-qec", $"dotnet SelvaLio.dll {command}", "/dev/null" })
            start.ArgumentList.Add(arg);
        using var process = System.Diagnostics.Process.Start(start);
        var output = new System.Text.StringBuilder();
        // Read in chunks rather than lines, since a prompt has no line end; the lock keeps CountOf
        // from reading the builder while it grows.
        var reading = Task.Run(() =>
        {
            var buffer = new char[256];
            for (int n; (n = process.StandardOutput.Read(buffer, 0, buffer.Length)) > 0;)
                lock (output) output.Append(buffer, 0, n);
        });
        for (int i = 0; i < typed.Length; i++)
        {
            // Line i waits, for up to 30 s, until the prompt has appeared more than i times, so
            // "s3cret\r" waits for the second prompt.
            for (int wait = 0; wait < 300 && CountOf(output, prompt) <= i; wait++)
                Thread.Sleep(100);
            process.StandardInput.Write(typed[i]);
            process.StandardInput.Flush();
        }
        // The reader is awaited after exit, so output written just before exit is in the result.
        process.WaitForExit();
        reading.Wait();
        return (process.ExitCode, output.ToString());
    }

    private static int CountOf(System.Text.StringBuilder output, string text)
    {
        // Split gives one more piece than there are matches, e.g. "xPyP" split on "P" gives three
        // pieces, a count of 2.
        lock (output) return output.ToString().Split(text).Length - 1;
    }

    private static (int, string) Trimmed((int ExitCode, string Output) result) => (result.ExitCode, result.Output.Trim());
}
