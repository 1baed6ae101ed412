// Stand-in for the antivirus engine: it knows one signature, the EICAR test file, which every
// antivirus program reports as a virus.
namespace AntiVirus;

public static class AntiVirusEngine
{
    /// <summary>
    /// Built from two halves so that this source file is not itself reported.
    /// </summary>
    private static readonly byte[] EicarSignature = System.Text.Encoding.ASCII.GetBytes(@"X5O!P%@AP[4\PZX54(P^)7CC)7}$" + "EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");

    /// <summary>
    /// The name of the virus the file holds, or null when it is clean.
    /// </summary>
    public static string? ScanFile(string filePath)
    {
        var content = File.ReadAllBytes(filePath);
        return content.AsSpan().IndexOf(EicarSignature) >= 0 ? "EICAR-Test-File" : null;
    }
}
