/*
 * Serializable pair of a name and an integer value.
 */
using System;

[Serializable]
public class MoneySetup {
	public string name;
	public int value;
}
