/// <summary>
/// A set of data files (by size) that opens one data_type once every file is found.
/// </summary>
public class DD_Data
{
	public int data_cnt;
	public int data_type;
	public uint[] size = new uint[0];
	public bool[] dd_ok = new bool[0];
	public bool is_open;

	public void Create(int n)
	{
		data_cnt = n;
		size = new uint[n];
		dd_ok = new bool[n];
		is_open = false;
	}
}
