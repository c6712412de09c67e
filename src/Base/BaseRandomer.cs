/*
 * Hands out indices from 0 to divisions-1 in one of two ways: in shuffled cycles that use each
 * index once before resetting, or in a wrapping order that starts at a random index. All methods
 * share the used flags and Reset, so a reset triggered by one of them also picks a new random
 * start for the ordered sequence.
 */
using UnityEngine;

namespace Base {
public class BaseRandomer {
	
	protected bool[] used;
	protected int currentCount;
	protected int divs = 4;
	protected int lastRobin = -1;

	public BaseRandomer(int divisions)
	{
		divs = divisions;
		used = new bool[divs];
		Reset();
	}

	public void Reset()
	{
		currentCount = UnityEngine.Random.Range(0,divs);
		lastRobin = -1;
		for (int i = 0; i < divs; i++) {
			used[i] = false;
		}
	}

	public int GetRandomDivision()
	{
		if (AllUsed()) Reset();
		bool ready = false;
		int r;
		while (!ready) {
			r = UnityEngine.Random.Range(0,divs);
			if (used[r] == false) {
				used[r] = true;
				return r;
			}
		}
		return 0;
	}

	// will always return in %divs order
	public int GetOrderedDivision()
	{
		currentCount++;
		if (currentCount == divs) currentCount = 0;
		return currentCount;
	}

	// will follow a random order of divisions, but will not use the same division in a row
	public int GetRoundRobin()
	{
		// The last pick is kept across the reset so the first pick of a new cycle cannot repeat
		// it; with a single division it is dropped, since index 0 is the only choice.
		if (AllUsed()) { int last = lastRobin; Reset(); if (divs > 1) lastRobin = last; }
		bool ready = false;
		int r;
		while (!ready) {
			r = UnityEngine.Random.Range(0,divs);
			if (used[r] == false && r != lastRobin) {
				used[r] = true;
				lastRobin = r;
				return r;
			}
		}
		return 0;
	}

	private bool AllUsed()
	{
		for (int i = 0; i < divs; i++) {
			if (!used[i]) return false;
		}
		return true;
	}
}
}
