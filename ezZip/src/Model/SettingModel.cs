using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using ezZip.CustomControl;
using ezZip.Enums;
using Fenravik.Core.Foundation.Descriptors;
using Fenravik.Core.Foundation.Enums;
using Fenravik.Core.Wpf.Enums;
using SevenZipCore.Common.Enums;

namespace ezZip.Model
{
	/// <summary>
	/// 프로그램 설정 모델 클래스
	/// </summary>
	public sealed partial class SettingModel : ObservableObject
	{
		#region 기본

		/// <summary>
		/// 언어
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_Common")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_Program")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_Language",
			EditorType = CoreSettingEditorTypeEnum.ComboBox)]
		private LanguageEnum language;

		/// <summary>
		/// 테마
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_Common")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_Program")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_Theme")]
		private CoreThemeEnum theme;

		/// <summary>
		/// 압축 및 압축 해제 기록을 유지할지
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_Common")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_History")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_WriteHistory")]
		private bool keepSaveHistory = true;

		#endregion

		#region 압축 설정

		/// <summary>
		/// 압축 포멧
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Compress2")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_DefaultCompress")]
		[CoreSetting(
			SettingNameResourceKey = "Compress_Option_Format")]
		private SevenZipCompressFormatEnum compressFormat;

		/// <summary>
		/// 압축 레벨
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Compress2")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_DefaultCompress")]
		[CoreSetting(
			SettingNameResourceKey = "Compress_Option_Level",
			DisableIfPropertyName = nameof(CompressFormat),
			DisableIfValue = new[]
			{
				SevenZipCompressFormatEnum.Tar
			}, DisableIfChangeValue = SevenZipCompressLevelEnum.Store)]
		private SevenZipCompressLevelEnum compressLevel = SevenZipCompressLevelEnum.Store;

		/// <summary>
		/// 압축 후 압축파일을 검사할지
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Compress2")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_AfterCompress")]
		[CoreSetting(
			SettingNameResourceKey = "Compress_Option_AfterTest")]
		private bool testAfterCompress;

		#endregion

		#region 압축 해제 설정

		/// <summary>
		/// 압축 해제 시작 전 바이러스 검사 여부 (압축 해제 기능에는 정확하지 않다)
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Decompress")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_BeforeDecompress")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_ScanVirusBeforeDecompress")]
		private bool scanVirusBeforeDecompress;

		/// <summary>
		/// 압축 해제 창을 닫지 않고 열린 채 유지할지
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Decompress")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_AfterDecompress")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_NotCloseAfterDecompress")]
		private bool notCloseWindowAfterDecompress = true;

		/// <summary>
		/// 압축 해제 완료 후 폴더 열기 여부
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Decompress")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_AfterDecompress")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_OpenFolderAfterDecompress")]
		private bool openFolderAfterDecompress;

		/// <summary>
		/// 압축 해제 완료 후 압축파일 자동 삭제 여부
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "Common_Decompress")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_AfterDecompress")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_AutoDeleteAfterDecompress",
			EditorType = CoreSettingEditorTypeEnum.Custom,
			CustomEditorType = typeof(CcSettingRowAutoDelete))]
		private bool autoDelete;

		/// <summary>
		/// 압축 해제 완료 후 자동 삭제 기간
		/// </summary>
		[ObservableProperty]
		private AutoDeletePeriodEnum autoDeletePeriod = AutoDeletePeriodEnum.Days30;

		/// <summary>
		/// 파일 또는 폴더이름에 포함되면 자동삭제 예외처리 할 키워드
		/// </summary>
		[ObservableProperty]
		private ObservableCollection<string> autoDeleteExceptKeywords = new();

		/// <summary>
		/// 자동삭제 예외처리할 폴더
		/// </summary>
		[ObservableProperty]
		private ObservableCollection<AutoDeleteExFolderModel> autoDeleteExceptFolders = new();

		#endregion

		#region 탐색기 연동

		/// <summary>
		/// 압축파일 클릭하여 액션
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_ArchiveFileClickEvent")]
		[CoreSetting(
			SettingNameResourceKey = "Common_DoubleClick",
			EditorType = CoreSettingEditorTypeEnum.Custom,
			CustomEditorType = typeof(CcSettingRowArchiveFileClick))]
		private ArchiveFileClickEventEnum archiveFileClickEvent;

		/// <summary>
		/// 압축파일 열기
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_OpenArchiveFile")]
		private bool openArchiveFile = true;

		/// <summary>
		/// 압축파일 압축 해제
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_DecompressArchiveFile")]
		private bool decompressArchiveFile = true;

		/// <summary>
		/// 압축파일 압축 해제(현재 경로에)
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_DecompressArchiveFile_thisPath")]
		private bool decompressArchiveFile_thisPath = true;

		/// <summary>
		/// 압축파일 압축 해제 후 삭제(현재 경로에)
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_DecompressArchiveFileAfterRemove_thisPath")]
		private bool decompressArchiveFileAfterRemove_thisPath = true;

		/// <summary>
		/// 압축파일 압축 해제 후 바이러스 검사
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_DecompressArchiveFileBeforeScanVirus")]
		private bool decompressArchiveFileBeforeScanVirus = true;

		/// <summary>
		/// 압축 파일 만들기
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_OpenCompress")]
		private bool openCompress = true;

		/// <summary>
		/// 압축하기
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_Compress",
			SettingNameFormatPropName = nameof(CompressFormat))]
		private bool compress = true;

		/// <summary>
		/// 개별 압축하기
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_CompressEach",
			SettingNameFormatPropName = nameof(CompressFormat))]
		private bool compressEach = true;

		/// <summary>
		/// ezShare로 공유 및 내려받은 파일을 가져오기 기능
		/// </summary>
		[ObservableProperty]
		[CoreSettingPage(PageNameResourceKey = "SettingMenu_ExplorerMenu")]
		[CoreSettingGroup(GroupNameResourceKey = "Setting_RightClick")]
		[CoreSetting(
			SettingNameResourceKey = "Setting_ShareTo")]
		private bool shareTo = true;

		#endregion
	}
}
