/*
 * Split-size choices: None, fixed sizes, presets named after mail and blog limits, and Custom.
 */
namespace ezZip.Enums;

public enum SplitSizeEnum
{
    None,
    Size5MB,
    Size100MB,
    Size300MB,
    Size650MB,
    Size700MB,
    Size1GB,
    Size2GB,
    Size4GB_FAT32,
    Size4_7GB_DVD,
    NaverBlog10MB,

    DaumBlog10MB,

    DaumMail25MB,

    Tistory20MB,

    WorkEmail20MB,

    NaverCafe50MB,

    Gmail25MB,

    NaverMail1_95GB,

    DaumMail4GB,

    Custom
}
