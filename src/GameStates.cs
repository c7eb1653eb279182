/// <summary>
/// The values of GameManager.gameState. INIT comes last, so the MENU that game over sets is not INIT.
/// </summary>
public enum GameStates {
	MENU = 0,
	GAMEPLAY = 1,
	GAMEOVER = 2,
	PAUSED = 3,
	LOADING = 4,
	TUTORIAL = 5,
	MANUALCALIBRATION = 6,
	INIT = 7
}
