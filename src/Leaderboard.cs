/*
 * Holds a leaderboard id and a flag for whether it has loaded.
 */
using UnityEngine;

public class Leaderboard
{
	public string id { get; set; }
	public bool loaded { get; set; }

	public Leaderboard(string _id, bool _loaded)
	{
		id		=	_id;
		loaded	=	_loaded;
	}
}
