using System;

public class Tuple<A, B> {
	A l;
	B m;

	public Tuple(A first, B second) {
		_1 = first;
		_2 = second;
	}

	public A _1 {
		get{return l;}
		set {l = value;}
	}

	public B _2 {
		get{return m;}
		set {m = value;}
	}
}
