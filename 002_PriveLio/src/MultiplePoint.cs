/// <summary>
/// Mutable holder of six independently typed values in public fields, each assigned from the
/// matching constructor argument.
/// </summary>
public class MultiplePoint<T1,T2,T3,T4,T5,T6>
{
	public T1 item1;
	public T2 item2;
	public T3 item3;
	public T4 item4;
	public T5 item5;
	public T6 item6;

	public MultiplePoint(T1 param1, T2 param2,T3 param3,T4 param4,T5 param5,T6 param6)
	{
		item1 = param1;
		item2 = param2;
		item3 = param3;
		item4 = param4;
		item5 = param5;
		item6 = param6;
	}
}
