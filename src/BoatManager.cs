/*
 * Makes a new Boat for a given number and keeps one static number, starting at 1.
 */
using UnityEngine;

public class BoatManager : MonoBehaviour
{
	public static int DAILY_BOAT_NUMBER = 1;


	/// <summary>
	/// Every call builds a fresh Boat; none is cached or reused.
	/// </summary>
	public static Boat GetBoat(int number)
	{
		return new Boat(number);
	}
}
