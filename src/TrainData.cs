/// <summary>
/// Shared train constants: the CPU flag bits of BtlTrain.m_CPUProc.
/// </summary>
public class TrainData
{
	public enum eCPUBit : uint
	{
		// スクリプトが速度を握っている
		Event = 256,
	}
}
