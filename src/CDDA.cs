/// <summary>
/// One audio track read from a disc: its length as counted in disk_info_ss.bin.
/// </summary>
public class CDDA
{
	public int time;
}
