/*
 * Fixed Korean status and prompt strings for the startup, resource-loading and login screens; the
 * new-version text contains "\n", so it renders on two lines.
 */
using UnityEngine;

public class ConstText
{

    public const string TEXT_StageTitle_ServerCheck = "서버점검을 확인합니다.";
    public const string TEXT_StageTitle_ServerInfo = "서버정보를 확인합니다.";
    public const string TEXT_StageTitle_VersionCheck = "버전을 체크하고 있습니다.";
    public const string TEXT_StageTitle_CheckResource = "최신 리소스를 확인중입니다...";
    public const string TEXT_StageTitle_Quit = "게임을 종료하시겠습니까?";
    public const string TEXT_StageTitle_NewVersion = "새로운 버전이 업데이트 되었습니다.\n설치를 위해 마켓으로 이동합니다.";

    public const string TEXT_TITLE_DATA_LOADING = "리소스를 로딩하고 있습니다.";
    public const string TEXT_TITLE_LOGIN = "로그인을 하고 있습니다.";
}
