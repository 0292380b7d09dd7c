namespace ElveLio
{
	/// <summary>
	/// The MML symbol tables and the colours they are drawn in.
	/// </summary>
	public class Profile
	{
		public ProfileMML MML { get; } = new ProfileMML();
		public ProfileColor Color { get; } = new ProfileColor();
	}
}
