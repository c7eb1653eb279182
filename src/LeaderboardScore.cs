/*
 * Holds one leaderboard entry: an integer score with the player's id and name.
 */
using UnityEngine;

public class LeaderboardScore
{
	public int score { get; set; }
	public string playerId { get; set; }
	public string playerName { get; set; }

	public LeaderboardScore(int _score, string _playerId, string _playerName)
	{
		score			=	_score;
		playerId		=	_playerId;
		playerName		=	_playerName;
	}
}
