/*
 * Lists the two compile modes: single-threaded and multi-threaded.
 */
namespace ElveLio {
	public enum CompileMode {SingleThread,MultiThread}
}
