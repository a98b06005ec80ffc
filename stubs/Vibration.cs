// Stand-in for the phone's vibration motor, a device: each vibration prints one line.
public static class Vibration
{
	public static void Vibrate(long milliseconds)
	{
		System.Console.WriteLine("[vibrate] " + milliseconds + " ms");
	}
}
