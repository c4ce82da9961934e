/// <summary>
/// The modes GamemodeManager runs. none comes first: it is the default, the state between games.
/// </summary>
public enum Gamemode
{
	none,
	arcadeMode,
	campaignMode
}
