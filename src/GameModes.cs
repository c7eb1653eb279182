/// <summary>
/// The game modes by the numbers UIManager sends: 1 Normal, 2 Blind.
/// </summary>
public enum GameModes {
	CLASSIC = 1,
	DOOM = 2
}
