/// <summary>
/// A mutable generic triple; _1, _2 and _3 read and write the three values passed to the
/// constructor.
/// </summary>
public class Triple<A, B, C> {
	A first;
	B second;
	C third;

	public Triple(A first, B second, C third) {
		_1 = first;
		_2 = second;
		_3 = third;
	}

	public A _1 {
		get{return first;}
		set {first = value;}
	}

	public B _2 {
		get{return second;}
		set {second = value;}
	}

	public C _3 {
		get{return third;}
		set {third = value;}
	}
}
