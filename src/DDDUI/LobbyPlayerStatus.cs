/*
 * Lobby slot states numbered from zero, so Empty is the default value.
 */
namespace DDDUI
{
    public enum LobbyPlayerStatus
    {
        Empty = 0,
        Selected = 1,
        Ready = 2
    }
}
