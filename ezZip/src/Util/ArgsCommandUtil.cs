namespace ezZip.Util
{
    /// <summary>
    /// Command-line switches. Top-level and sub-command values overlap ("-c" appears under both -rc
    /// and -ar), so each one only means something in its position.
    /// </summary>
    public class ArgsCommandUtil
    {
        #region const

        /// <summary>
        /// 아카이브 파일(압축파일) 더블클릭 시, 실행 인자
        /// * {command} {full archive path}
        /// </summary>
        public const string DOUBLE_CLICK = "-o";

        /// <summary>
        /// 압축해제 또는 압축 우클릭 메뉴에서 실행 인자
        /// </summary>
        public const string RIGHT_CLICK_MENU = "-rc";

        /// <summary>
        /// -rc 실행 인자에서, caller(sender) 가 열 압축 경로라는 명시
        /// * {command} {path}
        /// * {command} {full archive path}
        /// </summary>
        public const string RIGHT_CLICK_MENU_OPEN_ARCHIVE = "-oa";

        /// <summary>
        /// -rc 실행 인자에서, caller(sender) 가 압축해제 창을 여는 커맨드라는 명시
        /// 
        /// 여는 창의 방법은 인자가 파일인지 폴더인지를 따로 검사하여 분류한다.
        /// * -rc '-d' '{full directory or archive path}'
        /// </summary>
        public const string RIGHT_CLICK_MENU_DECOMPRESS = "-d";

        /// <summary>
        /// -rc 실행 인자에서, caller(sender) 가 해당 위치에 압축해제 작업을 하는 커맨드라는 명시
        /// * {command} {caller info} {full archive path}
        /// </summary>
        public const string RIGHT_CLICK_MENU_DECOMPRESS_THIS = "-dt";

        /// <summary>
        /// 압축해제 -dt 실행 이후, 압축파일 삭제 여부 인자를 닉네임으로 처리할 때,
        /// 삭제 여부 값이 숨겨된 별명을 인자로 사용
        /// </summary>
        public const string RIGHT_CLICK_MENU_DECOMPRESS_THIS_AFTER_DEL = "-dtad";

        /// <summary>
        /// 압축해제 -dt 실행 이후, 바이러스 스캔 여부 인자를 닉네임으로 처리할 때,
        /// 스캔 여부 값이 숨겨된 별명을 인자로 사용.
        /// 해당 실행 인자 시 읽을 수 없는 부분, 추출하지 않는 부분은 없기 때문에, 완료된 폴더 다이얼로그를 띄우지 않음.
        /// </summary>
        public const string RIGHT_CLICK_MENU_DECOMPRESS_THIS_BEFORE_SCANVIRUS = "-dtsv";

        /// <summary>
        /// -rc 실행 인자에서, caller(sender) 가 압축을 여는 커맨드라는 명시
        /// * {command} {caller info} {full archive path}
        /// </summary>
        public const string RIGHT_CLICK_MENU_OPEN_COMPRESS = "-oc";

        /// <summary>
        /// -rc 실행 인자에서, caller(sender) 가 압축창 여는 커맨드라는 명시
        /// * -rc '-c' '{file or folder path}' '{file or folder path}' ... (n개)
        /// </summary>
        public const string RIGHT_CLICK_MENU_COMPRESS = "-c";

        /// <summary>
        /// -c 실행 인자에서, 각각 압축을 여는 커맨드라는 명시
        /// * -rc '-c' '{file or folder path}' '{file or folder path}' ... (n개)
        /// </summary>
        public const string RIGHT_CLICK_MENU_COMPRESS_EACH = "-ce";

        /// <summary>
        /// admin 권한으로 재실행시 실행 인자
        /// * {command} {sub argument command} {json path}
        /// </summary>
        public const string ADMIN_RERUN = "-ar";

        /// <summary>
        /// admin 권한으로 재실행시, '압축' 명령어를 host(writer) 에 전달하는 실행 인자
        /// * {command} {sub argument command} {json path}
        /// </summary>
        public const string ADMIN_RERUN_COMPRESS = "-c";

        /// <summary>
        /// admin 권한으로 재실행시, '압축해제' 명령어를 host(writer) 에 전달하는 실행 인자
        /// 구조적으로 admin 권한이 필요없는 '압축해제' 명령어를 admin 용으로 받아주는 이유는, -dts(압축해제바로) 의 경우
        /// 바이러스 검사가 활성화 되었을 경우, 바이러스 스캔을 하는 창까지 띄워지면서 admin 권한이 위임됨.
        /// </summary>
        public const string ADMIN_RERUN_DECOMPRESS = "-dc";

        /// <summary>
        /// 부팅시 자동 실행에 사용하는 실행 인자
        /// </summary>
        public const string AUTO_LAUNCH = "-autolaunch";

        /// <summary>
        /// 윈도우 11 공유시트에서, ezZip 을 선택하여 실행시, 실행 인자
        /// </summary>
        public const string SHARE_TO = "-sh";

        #endregion
    }
}
