public class Triple<A, B, C> {
	A l;
	B m;
	C n;

	public Triple(A first, B second, C third) {
		_1 = first;
		_2 = second;
		_3 = third;
	}

	public A _1 {
		get{return l;}
		set {l = value;}
	}

	public B _2 {
		get{return m;}
		set {m = value;}
	}

	public C _3 {
		get{return n;}
		set {n = value;}
	}
}
