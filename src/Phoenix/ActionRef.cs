/*
 * Delegate types shaped like Action and Func whose parameters are all passed by ref, so a handler
 * can replace the caller's variables. They take up to four parameters, and for the Func form the
 * result type comes last.
 */
namespace Phoenix
{
	public delegate void ActionRef<T0>(ref T0 arg0);
	public delegate void ActionRef<T0, T1>(ref T0 arg0, ref T1 arg1);
	public delegate void ActionRef<T0, T1, T2>(ref T0 arg0, ref T1 arg1, ref T2 arg2);
	public delegate void ActionRef<T0, T1, T2, T3>(ref T0 arg0, ref T1 arg1, ref T2 arg2, ref T3 arg3);

	public delegate TResult FuncRef<T0, TResult>(ref T0 arg0);
	public delegate TResult FuncRef<T0, T1, TResult>(ref T0 arg0, ref T1 arg1);
	public delegate TResult FuncRef<T0, T1, T2, TResult>(ref T0 arg0, ref T1 arg1, ref T2 arg2);
	public delegate TResult FuncRef<T0, T1, T2, T3, TResult>(ref T0 arg0, ref T1 arg1, ref T2 arg2, ref T3 arg3);
}
