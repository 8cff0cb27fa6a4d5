// Stand-in for the installer's script.exe: iPark2Form.SetupJscript copies it into the data
// folder and runs it once; its real work has no counterpart here, so it just succeeds.
class Program
{
	static int Main()
	{
		return 0;
	}
}
