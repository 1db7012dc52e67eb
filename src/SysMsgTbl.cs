/// <summary>
/// One row of tbl/sys_msg: type, index, icon and one message per language.
/// </summary>
public class SysMsgTbl
{
	public int Type;
	public int Index;
	public string IconName = "";
	public string[] Msg = new string[0];
}
