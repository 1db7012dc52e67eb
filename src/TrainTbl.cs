/// <summary>
/// One row of tbl/train_tbl: a train and its motor sound.
/// </summary>
public class TrainTbl
{
	public Define.eOrg Org = Define.eOrg.MAX;
	public string moter_asset = "";
	public string moter_tbl = "";
	public string moter_filename = "";
}
