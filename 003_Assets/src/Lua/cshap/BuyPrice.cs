/*
 * Holds one price row of id, card type and cost, which Serialize fills from the first three string
 * columns in that order.
 */
using System;

public class BuyPrice
{
   
    public int id;
 
    public int cardType;
	
    public int cost;
	public BuyPrice()
	{

	}

	public void Serialize(string [] row)
	{
		int nIndex = -1;
		id = System.Convert.ToInt32(row[++nIndex]);
		cardType = System.Convert.ToInt32(row[++nIndex]);
		cost = System.Convert.ToInt32(row[++nIndex]);
	}

}
