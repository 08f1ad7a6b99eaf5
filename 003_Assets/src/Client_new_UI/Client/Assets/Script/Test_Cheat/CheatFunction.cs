using System.Collections.Generic;
using Game;


public class CheatFunction
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CheatFunction"/> class.
    /// </summary>
    public CheatFunction()
    {
    }

    //instance
    private static CheatFunction instance = new CheatFunction();

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static CheatFunction Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Adds the all cards from table.
    /// </summary>
    public void AddAllCardsFromTable()
    {
		// Sends one add-card message per card ID in the table, all in the same frame, with the two
		// extra arguments both 1.
		List<int> allCardInfoID = StaticData.Instance.GetCardInfoIDList();
		foreach(int cardID in allCardInfoID)
		{
			//send add card message to server
			ServerAssist.Instance.SendAddCardMsg(cardID, 1, 1);
		}
    }
}
