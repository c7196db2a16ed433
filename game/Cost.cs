/*
 * Holds five resource amounts in fixed order: hydrogen, oxygen, metal, cards, colonists. Each is
 * indexed by ResourceType value minus one, so type 1 is values[0].
 */
using UnityEngine;
using System.Collections.Generic;

public class Cost
{
	public List<int> values = new List<int>();

	public Cost(int hydrogen = 0, int oxygen = 0, int metal = 0, int cards = 0, int colonists = 0)
	{
		this.values = new List<int>() { hydrogen, oxygen, metal, cards, colonists };
	}

	public void Set(ResourceType type, int value)
	{
		// A type value outside 1 to 5 throws ArgumentOutOfRangeException.
		values[(int)type - 1] = value;
	}

	public int Get(ResourceType type)
	{
		return values[(int)type - 1];
	}

	public void Add(ResourceType type, int amount)
	{
		Set(type, Get(type) + amount);
	}

	public void Add(Cost cost)
	{
		for (int i = 0; i < 5; i++)
		{
			ResourceType addType = (ResourceType)(i + 1);
			Set(addType, Get(addType) + cost.Get(addType));
		}
	}

	/// <summary>
	/// Only positive amounts count; zero or negative entries mean no cost.
	/// </summary>
	internal bool HasCost()
	{
		return values[0] > 0 || values[1] > 0 || values[2] > 0 || values[3] > 0 || values[4] > 0;
	}

	public string CostString()
	{
		if(!HasCost())
		{
			return string.Empty;
		}

		string result = "Cost: ";
		result += ResourceString();
		return result;
	}

	/// <summary>
	/// Appends an icon token and amount for each positive entry, with no separator. For example,
	/// Cost(0, 2, 1) gives "{O} 2{M} 1".
	/// </summary>
	public string ResourceString()
	{
		string result = string.Empty;
		if (values[0] > 0) result += "{H} " + values[0];
		if (values[1] > 0) result += "{O} " + values[1];
		if (values[2] > 0) result += "{M} " + values[2];
		if (values[3] > 0) result += "{C} " + values[3];
		if (values[4] > 0) result += "{P} " + values[4];

		return result;
	}
}
