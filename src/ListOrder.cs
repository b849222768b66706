/*
 * Holds one order's data, registers itself as the static instance, and clears checkCus on each
 * enable.
 */
using UnityEngine;

public class ListOrder : MonoBehaviour {
    public GameObject Coins;
    public int OrderID;
	public int[] idFood;
	public bool checkCus;
	public static ListOrder instance = null; 
	void Awake()
	{
		instance = this;
	}
	 void OnEnable()
	{
		checkCus = false;
	}
}
