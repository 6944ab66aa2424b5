/*
 * Name and price pair; ParseLocationsPriceSetup matches entries to locations by name.
 */
using System;

[Serializable]
public class LocationsPriceSetup {
	public string name;
	public int price;
}
