// Stand-in for the match-3 board: a match rule; raises OnMatchRuleRaised with the tiles it matched.
using System;
using System.Collections.Generic;

/// <summary>
/// A rule that matches tiles.
/// </summary>
public class MatchRuleBase
{
	public static event Action<MatchRuleBase, List<DefaultTile>> OnMatchRuleRaised;

	#region Raisers
	public static void RaiseOnMatchRuleRaised(MatchRuleBase rule, List<DefaultTile> tiles)
	{
		if(OnMatchRuleRaised != null)
		{
			OnMatchRuleRaised.Invoke(rule, tiles);
		}
	}
	#endregion
}
