using Fenravik.Core.Utils;

namespace Fenravik.Core;

/// <summary>
/// Values fixed at build time in the project's AssemblyMetadata items.
/// </summary>
public static class EnvConfig
{
    public static readonly string ProgramName = ProjectUtil.GetProjectVar("ProgramName");
}
