namespace ezZip.Enums;

/// <summary>
/// Picks what happens when an archive file entry is clicked.
/// </summary>
public enum ArchiveFileClickEventEnum
{
    //보관파일 클릭시 압축풀기
    Decompress,

    //보관파일 클릭시 보관파일 열기
    OpenArchive
}
