/*
 * Fills a season-end summary panel. The season's match statistics arrive as ready-formatted
 * strings and are copied straight into the assigned Text fields. The four payment figures are read
 * from the player's current club contract.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SeasonEndScreenSetter:MonoBehaviour
{
    public Text teamText;
    public Text MatchText;
    public Text ChancesText;
    public Text PassesText;
    public Text AssistsText;
    public Text GoalsText;
    public Text RatingText;
    public Text WageText;
    public Text GoalBonusText;
    public Text AssistBonusText;
    public Text WinBonusText;

    //show season match stats and current contract earnings

    public void SetValuesForSeasonEnd(String team,String match,String chance,String passes,String assist,String goals,String rating)
    {
        teamText.text = team;
        MatchText.text = match;
        ChancesText.text=chance;
        PassesText.text = passes;
        AssistsText.text = assist;
        GoalsText.text = goals;
        RatingText.text = rating;
        // The contract is looked up from the shared game state by the current player's id rather
        // than passed in, so only the seven statistics come from the caller.
        ClubContract contract = ClubContract.getCurrentContract(GameStateManager.instance.getGameData().
                                                                    Player.PlayerId);
        WageText.text = contract.MatchFee.ToString();
        GoalBonusText.text = contract.GoalBonus.ToString();
        AssistBonusText.text = contract.AssistBonus.ToString();
        WinBonusText.text = contract.WinBonus.ToString();
    }
}
