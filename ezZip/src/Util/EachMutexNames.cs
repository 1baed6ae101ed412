using Fenravik.Core;

namespace ezZip.Util
{
    /// <summary>
    ///     each : 각각의 것들을 명시
    ///     하나의 '대'주제 문맥에 연관된 그룹화 가능한 것들을 명시할 때 사용함.
    /// </summary>
    public sealed class EachMutexNames
    {
        /// <summary>
        /// The "Global\" prefix makes the mutex visible across sessions, so elevated and normal
        /// instances share it.
        /// </summary>
        public static readonly string AutoDelete = @"Global\" + EnvConfig.ProgramName + " AutoDelete";
    }
}
