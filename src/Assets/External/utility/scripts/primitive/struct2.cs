/*
 * A mutable generic pair whose _1 and _2 properties wrap the two stored values.
 */
using System;

public class Tuple<A, B> {
	A first;
	B second;

	public Tuple(A first, B second) {
		_1 = first;
		_2 = second;
	}

	public A _1 {
		get{return first;}
		set {first = value;}
	}

	public B _2 {
		get{return second;}
		set {second = value;}
	}
}
