/*
 * Exception raised when a rehearsal mark symbol or occurrence cannot be resolved.
 */
namespace ElveLio.MML
{
    public class RehearsalMarkException : System.Exception
    {
        public RehearsalMarkException(string msg) : base(msg)
        {
        }
    }
}
